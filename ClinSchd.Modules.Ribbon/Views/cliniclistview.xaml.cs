/*
 * Shows a searchable, checkable list of clinics or of service/specialties inside a host window,
 * bound to a ClinicListViewModel built from the data-access service. The Clinics/Services radio
 * buttons pick the search mode and clear the list. Find runs the view-model search in the
 * background and merges the results into the list, keeping rows the user has already checked. On
 * load the view model's flags decide which mode is forced or locked. Tab handling and Alt hotkeys
 * steer keyboard focus. OK and Cancel both just close the host window, leaving the selections on
 * the view model for the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using ClinSchd.Modules.Ribbon.ViewModels;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Modules.DataAccess;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Controls;

namespace ClinSchd.Modules.Ribbon.Views
{
    /// <summary>
    /// Interaction logic for ClinicListView.xaml
    /// </summary>

    public partial class ClinicListView : UserControl
    {
        public ClinicListViewModel ViewModel { get; set; }

        /// <summary>
        /// The view model is created and set as DataContext before InitializeComponent, so XAML
        /// bindings resolve against it as soon as the markup is loaded.
        /// </summary>
        public ClinicListView(IDataAccessService dataAccessService)
        {
            ViewModel = new ClinicListViewModel(dataAccessService);
            DataContext = ViewModel;
            InitializeComponent();
        }


        /// <summary>
        /// Sets every row's IsSelected to the checkbox state, then raises change notification for
        /// the whole list so bound controls refresh.
        /// </summary>
        private void ChkSelectUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            if (ChkSelectUnselectAll.IsChecked == true)
            {
                foreach (var item in ViewModel.ClinicServiceSelectionList)
                    item.IsSelected = true;
            }
            else
            {
                foreach (var item in ViewModel.ClinicServiceSelectionList)
                    item.IsSelected = false;
            }
            ViewModel.NotifyPropertyChanged("ClinicServiceSelectionList");
        }


        private void OK_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// Does nothing when the control is not hosted in a Window.
        /// </summary>
        private void CloseWindow()
        {
            Window ParentWindow2 = this.ParentWindow;
            if (ParentWindow2 == null) return;

            ParentWindow2.Close();
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The three checks run in order, so later ones win: ConsultUrgencyActivated forces
        /// Services and disables Clinics, and IsPtCSchOnly, checked last, forces Clinics and
        /// disables Services even if urgency is also set.
        /// </summary>
        private void ClinicListView_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);
            // Later code filters and enumerates this list, so it must not be null.
            if (ViewModel.ClinicServiceSelectionList == null)
                ViewModel.ClinicServiceSelectionList = new List<ClinicServiceList>();

            if (ViewModel.IsServiceList)
            {
                radServices.IsChecked = true;
                radClinics.IsChecked = false;
            }
            else
            {
                radServices.IsChecked = false;
                radClinics.IsChecked = true;
            }
            if (ViewModel.ConsultUrgencyActivated)
            {
                radServices.IsChecked = true;
                radClinics.IsChecked = false;
                radClinics.IsEnabled = false;
            }
            else radClinics.IsEnabled = true;
            if (ViewModel.IsPtCSchOnly)
            {
                radServices.IsChecked = false;
                radClinics.IsChecked = true;
                radServices.IsEnabled = false;
            }
            else radServices.IsEnabled = true;

            SetTabIndices();
            SearchTextBox.Focus();
            Keyboard.Focus(SearchTextBox);
        }

        /// <summary>
        /// Switching between clinics and services throws away the current list, including checked
        /// rows, and records the new mode on the view model.
        /// </summary>
        private void ClinicServiceRadio_Checked(object sender, RoutedEventArgs e)
        {
            ViewModel.ClinicServiceSelectionList = new List<ClinicServiceList>();
            ClinicListGridView.ItemsSource = ViewModel.ClinicServiceSelectionList;
            ViewModel.IsServiceList = radServices.IsChecked == true;
        }

        /// <summary>
        /// The checked rows are captured before the search starts and serve as the base list that
        /// results are merged into. Rows that were listed but not checked are dropped when the new
        /// list replaces the old one.
        /// </summary>
        private void Find_Click(Object sender, RoutedEventArgs e)
        {
            bool isService = radServices.IsChecked == true;
            string searchType = isService ? "Service\\Specialties" : "Clinics";
            // The search text is upper-cased before it is sent, and its length is tested against
            // separate minimums for services and clinics.
            string newSearchString = SearchTextBox.Text.ToUpper();
            List<ClinicServiceList> clinSvcList = ViewModel.ClinicServiceSelectionList.Where(s => s.IsSelected).ToList();
            try
            {
                if (isService)
                {
                    if (newSearchString.Length < Keys.ClinStopSearchCharMin) return; // user moved on to another field - ignore Find
                }
                else
                {
                    if (newSearchString.Length < Keys.ClinSetSearchCharMin) return; // user moved on to another field - ignore Find
                }

                ViewModel.IsAsync = true;
                // The first delegate runs the search and stores its list in args.Result. The
                // second receives that result and rebuilds the grid.
                ViewModel.DoWorkAsync((s, args) =>
                {
                    lock (args)
                    {
                        if (isService)
                            args.Result = ViewModel.ServiceSpecialties(newSearchString);
                        else
                            args.Result = ViewModel.ClinicSelectionList(newSearchString);
                    }
                },
                (s, args) => // Completed async work method
                {
                    lock (args)
                    {
                        // A null result leaves the current list and grid unchanged.
                        if (args.Result == null)
                        {
                            return;
                        }
                        if (isService)
                        {
                            IList<ServiceSpecialty> result = (IList<ServiceSpecialty>)args.Result;
                            foreach (var item in result)
                            {
                                // Rows are de-duplicated by Ien. Example: if checked rows hold Ien
                                // 5 and the search returns Ien 5 and 7, the list becomes the
                                // existing checked 5 plus a new unchecked 7.
                                ClinicServiceList csExist =  clinSvcList.FirstOrDefault(i => i.Ien == item.Ien);
                                if (csExist == null)
                                {
                                    ClinicServiceList clinSvc = new ClinicServiceList()
                                    {
                                        Name = item.Name,
                                        Ien = item.Ien
                                    };
                                    clinSvcList.Add(clinSvc);
                                }
                            }
                        }
                        else
                        {
                            IList<Clinic> result = (IList<Clinic>)args.Result;
                            // A full page of ClinicResourceSearchMaxRecords rows whose last entry
                            // has MoreRecords set means the search was cut off. The user is warned
                            // and focus returns to the search box, but the partial results are
                            // still merged below.
                            if (result != null && result.Count == Keys.ClinicResourceSearchMaxRecords)
                                if (result[result.Count-1].MoreRecords)
                                {
                                    Keys.AlertUser(this.ParentWindow, $"The current search criteria returns more than {Keys.ClinicResourceSearchMaxRecords} records."
                                                                + "\nPlease refine your search and try again.", "Clinic Search Criteria", MessageBoxImage.Asterisk);
                                    SetSearchTextBoxFocus();
                                }
                            foreach (var item in result)
                            {
                                ClinicServiceList csExist = clinSvcList.FirstOrDefault(i => i.Ien == item.ClinicIen);
                                if (csExist == null)
                                {
                                    ClinicServiceList cs = new ClinicServiceList()
                                    {
                                        Name = item.ClinicName,
                                        Ien = item.ClinicIen
                                    };
                                    clinSvcList.Add(cs);
                                }                           
                            }
                        }
                        // The merged list replaces the view-model list and is assigned to the grid
                        // directly as well, so the grid shows the new rows.
                        ViewModel.ClinicServiceSelectionList = clinSvcList;
                        ClinicListGridView.ItemsSource = ViewModel.ClinicServiceSelectionList;
                    }
                }, true, false);
            }
            catch (Exception ex)
            {
                // The same handler covers failures in the synchronous part, such as the filter or
                // the start of the background work. The message title names the search mode.
                Keys.AlertUserError(this, ex, searchType + " Find Error");
                TraceLog.LogException(GetType().Name, "Find_Click", ex);
            }
        }
        #region HotkeyHandling_From VpLogon
        /// <summary>
        /// Tab indices are spaced by 10, so the order runs: search box, Find, select-all, Clinics,
        /// Services, grid, OK, Cancel.
        /// </summary>
        void SetTabIndices()
        {
            this.SearchTextBox.TabIndex = 0;
            this.BtnFind.TabIndex = 10;
            this.ChkSelectUnselectAll.TabIndex = 20;
            this.radClinics.TabIndex = 30;
            this.radServices.TabIndex = 40;
            this.ClinicListGridView.TabIndex = 50;
            this.BtnOk.TabIndex = 60;
            this.BtnCancel.TabIndex = 70;
        }

        /// <summary>
        /// Alt+O, Alt+C and Alt+F only move keyboard focus to OK, Cancel or Find; they do not click
        /// them.
        /// </summary>
        void HotkeyHandler(Key k)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                switch (k)
                {
                    case Key.O: Keyboard.Focus(BtnOk); break;
                    case Key.C: Keyboard.Focus(BtnCancel); break;
                    case Key.F: Keyboard.Focus(BtnFind); break;
                    default: break;
                }
            }
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System and puts the actual letter in SystemKey,
            // so that value is the one passed on.
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            HotkeyHandler(key);
        }
        #endregion
        private void ClinicListGridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A plain Tab inside the grid would otherwise move between cells, so it is consumed
            // and focus jumps straight to OK.
            if (e.Key == Key.Tab && Keyboard.Modifiers == ModifierKeys.None)
            {
                e.Handled = true;
                Keyboard.Focus(BtnOk);

            }
            // A plain Space toggles the checked state of the row that is currently selected in the
            // grid.
            if (Keyboard.Modifiers == ModifierKeys.None && e.Key == Key.Space)
            {
                foreach (ClinicServiceList item in ViewModel.ClinicServiceSelectionList)
                {
                    if (ClinicListGridView.SelectedItem == item)
                    {
                        item.IsSelected = !item.IsSelected;
                    }
                }
            }
        }

        /// <summary>
        /// Selects and scrolls to the first row whenever data loads, so keyboard navigation starts
        /// at the top.
        /// </summary>
        private void ClinicListGridView_DataLoaded(object sender, EventArgs e)
        {
            if (ClinicListGridView.HasItems)
            {
                ClinicListGridView.SelectedItem = ClinicListGridView.Items[0];
                ClinicListGridView.ScrollIntoView(ClinicListGridView.SelectedItem);
            }
        }

        /// <summary>
        /// Tab from the Services radio goes straight into the grid with its first row selected, but
        /// only when the grid has rows; otherwise Tab follows normal order.
        /// </summary>
        private void radServices_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab && ClinicListGridView.HasItems)
            {
                e.Handled = true;
                ClinicListGridView.SelectedItem = ClinicListGridView.Items[0];
                ClinicListGridView.ScrollIntoView(ClinicListGridView.SelectedItem);
                ClinicListGridView.Focus();
            }
        }

        public void SetSearchTextBoxFocus()
        {
            SearchTextBox.Focus();
            Keyboard.Focus(SearchTextBox);
        }

        /// <summary>
        /// Returns null when the control is not inside a Window.
        /// </summary>
        public Window ParentWindow
        {
            get
            {
                DependencyObject parentWindow = Window.GetWindow(this);
                return parentWindow as Window;
            }
        }
    }
}
