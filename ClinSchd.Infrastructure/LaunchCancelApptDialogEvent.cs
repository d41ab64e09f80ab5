/*
 * Defines an aggregator event whose payload carries an appointment, a string callback and a
 * wait-list flag for subscribers handling a cancellation.
 */
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Presentation.Events;
using System;

namespace ClinSchd.Infrastructure
{
    public struct CancelApptDialogEventPayload
    {
        public CancelApptDialogEventPayload(SchdAppointment apptToCancel, Action<string> callback)
        {
            ApptToCancel = apptToCancel;
            Callback = callback;
            // The two-argument constructor defaults the flag to true; the three-argument one runs
            // it first and then overwrites the flag.
            AddToWaitList = true; 
        }

        public CancelApptDialogEventPayload(SchdAppointment apptToCancel, Action<string> callback, bool addToWaitList) : this(apptToCancel, callback)
        {
            AddToWaitList = addToWaitList;
        }

        public SchdAppointment ApptToCancel { get; private set; }
        public Action<string> Callback { get; private set; }
        
        public bool AddToWaitList { get; set; }
    }

    public class LaunchCancelApptDialogEvent : CompositePresentationEvent<CancelApptDialogEventPayload>
    {
    }
}
