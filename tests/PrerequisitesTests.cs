/*
 * Builds the prerequisites presentation model from services resolved out of the application's
 * Bootstrapper container, then checks that assigning an appointment request fetches its
 * prerequisites from the server. A request whose reply is empty leaves Prerequisites null rather
 * than an empty list.
 */
using System;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.Prerequisites.Prerequisites;
using ClinSchd.Modules.Prerequisites.Services;
using Microsoft.Practices.Composite.Events;
using ClinSchd.Shell;
using Unity;
using Xunit;

namespace ClinSchd.Tests
{
    /// <summary>The prerequisites module's model with the start's services; its window is left out.</summary>
    [Collection("Back end")]
    public class PrerequisitesTests
    {
        private readonly BackEnd _backEnd;

        public PrerequisitesTests(BackEnd backEnd)
        {
            _backEnd = backEnd;
        }

        [Fact]
        public void ModelListsTheRequestsPrerequisitesFromTheServer()
        {
            var bootstrapper = new Bootstrapper();
            // ConfigureContainer registers the services resolved just below; without it the
            // container has no IDataAccessService or IEventAggregator to hand out.
            bootstrapper.ConfigureContainer();
            // The prerequisites window is WPF; the model gets a plain view here.
            var model = new PrerequisitesPresentationModel(new View(), new PrerequisiteService(),
                bootstrapper.Container.Resolve<IDataAccessService>(), bootstrapper.Container.Resolve<IEventAggregator>());

            _backEnd.Reply("SDEC GETPRER", "LAB WORK^CHEST X-RAY");
            // Assigning AppointmentRequest is what sends SDEC GETPRER with the request IEN. The
            // caret-separated reply becomes one entry per item.
            model.AppointmentRequest = new AppointmentRequest(null) { ApptRequestIen = "42" };
            Assert.Equal(new[] { "LAB WORK", "CHEST X-RAY" }, model.Prerequisites);
            Assert.Equal("SDEC GETPRER^42", _backEnd.LastCall);

            _backEnd.Reply("SDEC GETPRER", "");
            model.AppointmentRequest = new AppointmentRequest(null) { ApptRequestIen = "43" };
            Assert.Null(model.Prerequisites);
        }

        private class View : IPrerequisitesView
        {
            public PrerequisitesPresentationModel Model { get; set; }
            public bool? DialogResult { get; set; }
            public event EventHandler Closed;
            public object DataContext { get; set; }
            /// <summary>
            /// Raises Closed before returning, so anything waiting for the window to close sees it
            /// close at once. ConfirmUser answers no to every question.
            /// </summary>
            public bool? ShowDialog() { Closed?.Invoke(this, EventArgs.Empty); return DialogResult; }
            public void Close() { }
            public bool ConfirmUser(string message, string caption) { return false; }
            public void AlertUser(string message, string caption) { }
        }
    }
}
