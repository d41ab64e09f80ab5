/*
 * Checks the Bootstrapper without the WPF shell. One test configures its container and checks
 * which types it hands out and that shared services are single instances. The other runs the
 * static sign-on against the shared BackEnd fixture and checks the Keys statics it fills. Being in
 * the "Back end" collection, these tests share one BackEnd with the other classes in that
 * collection, and xUnit runs them one at a time.
 */
using System.Linq;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Modules.DataAccess.Services;
using ClinSchd.Shell;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Xunit;

namespace ClinSchd.Tests
{
    /// <summary>The start's container wiring and sign-on, as far as they run without WPF.</summary>
    [Collection("Back end")]
    public class StartTests
    {
        private readonly BackEnd _backEnd;

        public StartTests(BackEnd backEnd)
        {
            _backEnd = backEnd;
        }

        [Fact]
        public void ContainerHandsOutOneInstanceOfEachSharedService()
        {
            var bootstrapper = new Bootstrapper();
            bootstrapper.ConfigureContainer();

            Assert.IsType<EventAggregator>(bootstrapper.Container.Resolve<IEventAggregator>());
            // Resolving twice and comparing references shows a singleton registration; a transient
            // mapping would hand out two different objects.
            Assert.Same(bootstrapper.Container.Resolve<IEventAggregator>(), bootstrapper.Container.Resolve<IEventAggregator>());
            Assert.IsType<DataAccessService>(bootstrapper.Container.Resolve<IDataAccessService>());
            Assert.Same(bootstrapper.Container.Resolve<IDataAccessService>(), bootstrapper.Container.Resolve<IDataAccessService>());
            // The region manager is a WPF type: checked by its registration, not resolved here.
            Assert.Equal(typeof(RegionManager), bootstrapper.Container.Registrations
                .Single(r => r.RegisteredType == typeof(IRegionManager)).MappedToType);
        }

        [Fact]
        public void SignOnPutsTheUsersDuzAndNameInKeys()
        {
            // Staged before sign-on, since the user's name in Keys comes from this reply.
            _backEnd.Reply("XWB GET VARIABLE VALUE", "CLERK,ONE");

            string error;
            Assert.True(Bootstrapper.SignOn(BackEnd.AccessCode, BackEnd.VerifyCode, out error));

            Assert.Equal(BackEnd.Duz, Keys.LoggedInUserIen);
            Assert.Equal("CLERK,ONE", Keys.LoggedInUser);
            // The expected text is the RPC name and its argument joined by '^', and it must be the
            // last call sign-on made.
            Assert.Equal("XWB GET VARIABLE VALUE^$P($G(^VA(200,DUZ,0)),U)", _backEnd.LastCall);
        }
    }
}
