/*
 * Lets the presentation model drive the group pane. Through it the model syncs selection in the
 * clinic, provider and group combos, clears the clinic, toggles the calendar handler, forwards
 * hotkeys and controls drop-down state and focus. Model ties the view to the concrete
 * GroupPresentationModel.
 */
using System.Windows.Input;
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace ClinSchd.Modules.Navigation.Group
{
    public interface IGroupView
    {
        GroupPresentationModel Model { get; set; }
        
        void UpdateSelectedResource(SchdResource resource, bool updateSelectedItem = false);
        void UnselectClinic(string command);

        void Use_Calendar_SelectionChanged(bool useIt);

        void UpdateSelectedResourceGroup(SchdResourceGroup resourceGroup);

        void UpdateSelectedProvider(Provider provider);

        void HotKeyHandler(Key k);
        
        void SetResourceComboBoxOpen(bool openDropDown);

        void SetResourceComboBoxFocus();
        void SetProviderComboBoxOpen(bool openDropDown);
        void SetResourceGroupComboBoxOpen(bool openDropDown);
    }
}
