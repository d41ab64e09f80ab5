/*
 * Exposes a single operation, Run, so callers can start the controller through this abstraction
 * without depending on its implementation; the interface itself holds no state.
 */
using ClinSchd.Infrastructure;
using ClinSchd.Modules.VAR.Models;
using ClinSchd.Modules.VAR.Services;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Regions;
using Unity;
using System.Windows;
using ClinSchd.Modules.VAR.VAR;
using ClinSchd.Modules.VAR.Rest;
using System.Timers;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.VAR.Rest.Models;
using ClinSchd.Modules.VAR.ProcessRequest;

namespace ClinSchd.Modules.VAR.Controllers
{
    public interface IVARController
    {
        void Run();
    }
}
