/*
 * Supplies a selectable list of priority groups for a ribbon view, built lazily on first read and
 * announced to bound listeners through INotifyPropertyChanged. The getter fills the backing list
 * once and the setter replaces it. Both raise a change notification through the string overload,
 * which wraps the name in event args for the virtual overload.
 */
using System.ComponentModel;
using System.Collections.Generic;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.Ribbon.ViewModels
{
    public class PriorityGroupListViewModel : INotifyPropertyChanged
    {

        /// <summary>
        /// Stays null until the getter first runs or the setter assigns it; assigning null makes
        /// the next read rebuild the default entries.
        /// </summary>
        private IList<PriorityGroup> _priorityGroupSelectionList;
        public IList<PriorityGroup> PriorityGroupSelectionList
        {
            get
            {
                if (_priorityGroupSelectionList == null)
                {
                    _priorityGroupSelectionList = new List<PriorityGroup>();
                    // The first entry's name is the literal text "null", not a null reference, so
                    // the default list holds nine entries, all unselected.
                    PriorityGroup key = new PriorityGroup() { IsSelected = false, PriorityGroupName = "null" };
                    _priorityGroupSelectionList.Add(key);
                    PriorityGroup group1 = new PriorityGroup() { IsSelected = false, PriorityGroupName = "Group 1" };
                    _priorityGroupSelectionList.Add(group1);                    
                    PriorityGroup group2 = new PriorityGroup() { IsSelected = false, PriorityGroupName = "Group 2" };
                    _priorityGroupSelectionList.Add(group2);
                    PriorityGroup group3 = new PriorityGroup() { IsSelected = false, PriorityGroupName = "Group 3" };
                    _priorityGroupSelectionList.Add(group3);
                    PriorityGroup group4 = new PriorityGroup() { IsSelected = false, PriorityGroupName = "Group 4" };
                    _priorityGroupSelectionList.Add(group4);
                    PriorityGroup group5 = new PriorityGroup() { IsSelected = false, PriorityGroupName = "Group 5" };
                    _priorityGroupSelectionList.Add(group5);
                    PriorityGroup group6 = new PriorityGroup() { IsSelected = false, PriorityGroupName = "Group 6" };
                    _priorityGroupSelectionList.Add(group6);
                    PriorityGroup group7 = new PriorityGroup() { IsSelected = false, PriorityGroupName = "Group 7" };
                    _priorityGroupSelectionList.Add(group7);
                    PriorityGroup group8 = new PriorityGroup() { IsSelected = false, PriorityGroupName = "Group 8" };
                    _priorityGroupSelectionList.Add(group8);
                    // Raised from inside the getter, so the first read notifies subscribers even
                    // though no setter was called.
                    OnPropertyChanged(nameof(PriorityGroupSelectionList));
                }
                return _priorityGroupSelectionList;
            }
            set
            {
                _priorityGroupSelectionList = value;
                OnPropertyChanged(nameof(PriorityGroupSelectionList));
            }
        }

        public bool IsSelected { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // The null-conditional call skips raising when nobody has subscribed.
            PropertyChanged?.Invoke(this, args);
        }
        /// <summary>
        /// Routes every name-based notification through the virtual overload, so a subclass
        /// override sees them all.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
