namespace ClinSchd.Modules.Navigation.Services
{
    /// <summary>
    /// The navigation module's service, registered by NavigationModule; it declares no members.
    /// </summary>
    public interface INavigationService
    {
    }
}
