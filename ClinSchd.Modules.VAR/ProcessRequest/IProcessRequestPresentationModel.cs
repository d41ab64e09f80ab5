/*
 * Declares the view model behind the request-processing dialog: it owns an IProcessRequestView,
 * exposes close and save commands that take a string parameter, and holds an IProcessRequestModel
 * alongside read-only title and resource name. Separate Visibility properties drive the
 * appointment bar, the booked appointment and the appointment picker. The view feeds resource
 * selection through a search-string callback and a scroll callback that receives the ScrollViewer,
 * which sit beside ResourceList and SelectedResource.
 */
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Presentation.Commands;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ClinSchd.Modules.VAR.ProcessRequest
{
    public interface IProcessRequestPresentationModel
    {
        IProcessRequestView View { get; }
        ValidationMessage ValidationMessage { get; set; }
        DelegateCommand<string> CloseCommand { get; }
        DelegateCommand<string> SaveCommand { get; }
        ClinSchd.Modules.VAR.Models.IProcessRequestModel ProcessRequestModel { get; set; }
        string ProcessTitle { get; }
        Visibility AppointmentBarVisibility { get; }
        string StatusText { get; }
        Visibility BookedAppointmentVisibility { get; }
        string FormattedAppointmentTime { get; }
        Visibility PickAppointmentVisibility { get; }
        DateTime? AppointmentDateTime { get; set; }
        string ResourceName { get; }
        IList<SchdResource> ResourceList { get; }
        SchdResource SelectedResource { get; set; }
        string MessageToSend { get; set; }

        void OnClose();
        void ResourceSearchStringChanged(string newSearchString);
        void ResourceScrollChanged(ScrollViewer scrollViewer);
    }
}
