/*
 * Navigation service with only an empty constructor; it is registered as the single container-wide
 * instance behind INavigationService.
 */
using Unity;
using ClinSchd.Infrastructure;
using System.Windows.Controls;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.Navigation.ViewModels;
using Microsoft.Practices.Composite.Events;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Modules.Navigation.Data;

namespace ClinSchd.Modules.Navigation.Services
{
    public class NavigationService : INavigationService
    {
        public NavigationService()
        {
        }
    }
}
