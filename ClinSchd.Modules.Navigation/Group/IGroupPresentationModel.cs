/*
 * Exposes the group view that a presentation model drives and the navigation controller assigned
 * to it.
 */
using ClinSchd.Modules.Navigation.Controllers;

namespace ClinSchd.Modules.Navigation.Group
{
    public interface IGroupPresentationModel 
    {
        IGroupView View
        {
            get;
        }

       INavigationController Controller
        {
            get;
            set;
        }        
    }
}
