/*
 * Tests the navigator's controller and GroupPresentationModel, and WaitListDispositionViewModel's
 * close call, against the shared back end. Each test instance gets a fresh EventAggregator and a
 * DispatchProxy-made IGroupView, and the constructor builds the model over them with a new
 * DataAccessService. Search tests register a reply, call the model's string-changed handler, then
 * check LastCall, the model's lists and the last arguments the view recorded. The static
 * constructor hooks assembly resolution before the first instance creates the view, because
 * IGroupView's members name a WPF type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Loader;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.DataAccess.Services;
using ClinSchd.Modules.Navigation.Controllers;
using ClinSchd.Modules.Navigation.Group;
using ClinSchd.Modules.Navigation.ViewModels;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Xunit;

namespace ClinSchd.Tests.Navigation
{
    /// <summary>
    /// The navigator's controller and model, and the wait-list disposition's call, against the
    /// server stand-in; the navigator's pane (WPF) is replaced by a plain view.
    /// </summary>
    [Collection("Back end")]
    public class NavigationTests
    {
        private readonly BackEnd _backEnd;
        private readonly EventAggregator _events = new EventAggregator();
        /// <summary>
        /// Created per test instance, so the calls it records start empty in every test.
        /// </summary>
        private readonly IGroupView _view = View.Create();
        private readonly GroupPresentationModel _model;

        /// <summary>
        /// The navigator's view interface names WPF's Key (WindowsBase), which Linux lacks: the test
        /// process gets a run-time WindowsBase that holds only that type, so a plain view can be
        /// made for the interface. No test presses a key.
        /// </summary>
        static NavigationTests()
        {
            // Captured by the handler so the assembly is built once and then handed out again. The
            // lock keeps concurrent resolves from building two copies.
            Assembly windowsBase = null;
            // Resolving is raised only after normal probing fails to find an assembly, so a real
            // WindowsBase would still load first.
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                // Returning null lets any other failed load fail as it would without this handler.
                if (name.Name != "WindowsBase")
                    return null;
                lock (typeof(NavigationTests))
                    if (windowsBase == null)
                    {
                        // Built under the requested name, so its identity matches the reference,
                        // and bound to the running core library.
                        var assembly = new PersistedAssemblyBuilder(name, typeof(object).Assembly);
                        // An empty public enum with an int base is enough for signatures that name
                        // Key to resolve.
                        assembly.DefineDynamicModule("WindowsBase").DefineEnum("System.Windows.Input.Key", TypeAttributes.Public, typeof(int)).CreateType();
                        var image = new MemoryStream();
                        assembly.Save(image);
                        // Rewinds the saved image so LoadFromStream reads it from the start.
                        image.Position = 0;
                        // Loaded into a separate context; the default context accepts the returned
                        // assembly for the failed reference.
                        windowsBase = new AssemblyLoadContext("WindowsBase").LoadFromStream(image);
                    }
                return windowsBase;
            };
        }

        public NavigationTests(BackEnd backEnd)
        {
            _backEnd = backEnd;
            _model = new GroupPresentationModel(_view, new DataAccessService(), _events);
        }

        [Fact]
        public void ControllerPutsTheNavigatorInItsRegionAndFollowsClearAndCalendarRequests()
        {
            // The container holds only this model instance, so the controller uses the same model
            // the test inspects.
            var container = new UnityContainer();
            container.RegisterInstance<IGroupPresentationModel>(_model);
            var regions = new RecordingRegions();
            new NavigationController(container, regions, _events).Run();

            Assert.Same(_view, regions.Added[RegionNames.NavigatorRegion]);
            Assert.Same(_model, _view.Model);

            _events.GetEvent<UnselectClinicEvent>().Publish("CLEAR");
            // Calls keeps the arguments of the latest call to each method, so index 0 is the
            // clinic text passed along.
            Assert.Equal("CLEAR", View.Of(_view).Calls["UnselectClinic"][0]);

            var desired = new DateTime(2027, 3, 9);
            _events.GetEvent<ResetCalendarEvent>().Publish(desired);
            // A reset publishes a date and the model takes it as SelectedDate.
            Assert.Equal(desired, _model.SelectedDate);
            // The date is set while the calendar's handler is detached, so the schedule stays.
            Assert.Equal(new[] { false, true }, View.Of(_view).CalendarHandlerUse);
        }

        [Fact]
        public void ClinicSearchListsTheServersClinicsAndAnEmptyReplyClosesTheList()
        {
            const string columns = "T00010RESOURCEID^T00030RESOURCE_NAME^T00030CLINNAME^T00010LASTSUB";
            _backEnd.Reply("SDEC HOSPLOC", BackEnd.Table(columns, "80^CARD A^CARDIOLOGY A^A", "81^CARD B^CARDIOLOGY B^B"));
            // The typed text goes out upper-cased, followed by the further arguments the test
            // expects, ending in 50.
            _model.ResourceStringChanged("card");
            Assert.Equal("SDEC HOSPLOC^CARD^^50", _backEnd.LastCall);
            Assert.Equal(new[] { "CARDIOLOGY A", "CARDIOLOGY B" }, _model.Resources.Select(r => r.ClinicName));
            // The last call to SetResourceComboBoxOpen asked for the list to open.
            Assert.Equal(true, View.Of(_view).Calls["SetResourceComboBoxOpen"][0]);

            // A reply with the header and no rows.
            _backEnd.Reply("SDEC HOSPLOC", BackEnd.Table(columns));
            _model.ResourceStringChanged("cardx");
            Assert.Empty(_model.Resources);
            Assert.Equal(false, View.Of(_view).Calls["SetResourceComboBoxOpen"][0]);
        }

        [Fact]
        public void ProviderSearchListsTheServersProvidersAndTheChosenOneIsSentToTheScheduler()
        {
            _backEnd.Reply("SDEC NEWPERS", BackEnd.Table("T00010IEN^T00030NAME", "11^SMITH,ANN", "12^SMITH,BOB"));
            // The provider search text is sent upper-cased as well.
            _model.ProviderStringChanged("smi");
            Assert.Equal("SDEC NEWPERS^SMI", _backEnd.LastCall);
            Assert.Equal(new[] { "SMITH,ANN", "SMITH,BOB" }, _model.Providers.Select(p => p.Name));
            Assert.Equal(true, View.Of(_view).Calls["SetProviderComboBoxOpen"][0]);

            Provider shown = null;
            // The default subscription runs on the publishing thread, so shown is set before the
            // assert.
            _events.GetEvent<SchedulerDisplayProviderEvent>().Subscribe(p => shown = p);
            // Sending the second provider checks that the chosen item, not the first one, reaches
            // subscribers.
            _model.ExecuteSchedulerDisplayProviderCommand(_model.Providers[1]);
            Assert.Equal("12", shown.IEN);
        }

        [Fact]
        public void WaitListDispositionClosesTheRequestWithTheChosenDisposition()
        {
            // The model needs no other setup; the request IEN and disposition are set directly.
            var disposition = new WaitListDispositionViewModel { WaitListIen = "4711", WaitListDisposition = "TRANSFERRED" };
            _backEnd.Reply("SDEC WLCLOSE", BackEnd.Table("T00030ERRORID", "0"));
            disposition.CloseWaitListRequest();
            // The close sends the wait-list IEN, then the disposition.
            Assert.Equal("SDEC WLCLOSE^4711^TRANSFERRED", _backEnd.LastCall);
        }

        /// <summary>
        /// The navigator's view interface names a WPF key type, so the plain view is made at run
        /// time: it keeps the model it is given and the last arguments of each other call.
        /// </summary>
        public class View : DispatchProxy
        {
            public Dictionary<string, object[]> Calls { get; } = new Dictionary<string, object[]>();
            public List<bool> CalendarHandlerUse { get; } = new List<bool>();
            public GroupPresentationModel Model { get; private set; }

            public static IGroupView Create()
            {
                return DispatchProxy.Create<IGroupView, View>();
            }

            public static View Of(IGroupView view)
            {
                // The proxy is a View underneath, so the cast through object reaches its recorded
                // calls.
                return (View)(object)view;
            }

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == "get_Model")
                    return Model;
                // set_Model also falls through and is recorded in Calls like any other call.
                if (method.Name == "set_Model")
                    Model = (GroupPresentationModel)args[0];
                if (method.Name == "Use_Calendar_SelectionChanged")
                    CalendarHandlerUse.Add((bool)args[0]);
                // Overwrites any earlier entry, keeping only the latest arguments per method name.
                Calls[method.Name] = args;
                return null;
            }
        }

        /// <summary>A region manager that records the view added to each region.</summary>
        private class RecordingRegions : IRegionManager, IRegionCollection
        {
            public Dictionary<string, object> Added { get; } = new Dictionary<string, object>();
            public IRegionCollection Regions => this;
            public IRegion this[string regionName] => new Region(this, regionName);
            public bool ContainsRegionWithName(string regionName) => true;
            public IEnumerator<IRegion> GetEnumerator() => Enumerable.Empty<IRegion>().GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            private class Region : IRegion
            {
                private readonly RecordingRegions _owner;
                public Region(RecordingRegions owner, string name) { _owner = owner; Name = name; }
                public string Name { get; }
                /// <summary>
                /// Every region reports all views added to any region.
                /// </summary>
                public IEnumerable Views => _owner.Added.Values;
                public IEnumerable ActiveViews => Views;
                public IRegionManager Add(object view) { _owner.Added[Name] = view; return _owner; }
                /// <summary>
                /// Activating records the view just as adding does.
                /// </summary>
                public void Activate(object view) { Add(view); }
            }
        }
    }
}
