/*
 * Drives a wait-list query dialog in which the user builds criteria (patients, request types,
 * clinics or services, priority groups, wait time, date ranges, service flags, consult urgency and
 * sort) and submits them. Patient lookups and the record query run through the view model's
 * DoWorkAsync against IDataAccessService. The submitted filter string is kept in
 * Keys.QueryFormCurrentFilter, and RequestQueryForm_Loaded uses it to rebuild the same criteria
 * the next time the form opens. Clinics, request types and priority groups are picked in child
 * windows and copied back into the view model's filtered collections; clicking an entry, or
 * pressing Space or Enter on it, removes it again. Several handlers keep choices exclusive:
 * origination versus desired dates, wait time versus any date, and clinic picks versus consult
 * urgency.
 */
using ClinSchd.Infrastructure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.Ribbon.ViewModels;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using ClinSchd.Infrastructure.Controls;
using static ClinSchd.Infrastructure.Keys;

namespace ClinSchd.Modules.Ribbon.Views
{
    /// <summary>
    /// Interaction logic for WaitListQueryForm.xaml
    /// </summary>
    public partial class WaitListQueryForm : UserControl
    {
        /// <summary>
        /// Same service object is handed to the view model and to the clinic picker, and is used
        /// directly for the record query and the filter restore.
        /// </summary>
        private readonly IDataAccessService _dataAccessService;
        /// <summary>
        /// One-shot delay shared by every patient pick. Each pick path starts it, and
        /// DispatcherTimerTick stops it after the first tick, so the search-result highlight clears
        /// 250 ms later on the UI thread.
        /// </summary>
        private readonly DispatcherTimer _dispatcherTimer = new DispatcherTimer();

        public WaitListQueryForm(IDataAccessService dataAccessService)
        {
            _dataAccessService = dataAccessService;
            // The three filtered collections are created empty before any binding exists, so later
            // handlers can Add, Remove and Clear them without null checks. RequestQueryForm_Loaded
            // fills them from a saved filter.
            ViewModel = new WaitListQueryFormViewModel(_dataAccessService)
            {
                FilteredClinics = new ObservableCollection<ClinicServiceList>(),
                FilteredRequestTypes = new ObservableCollection<RequestType>(),
                FilteredPriorityGroups = new ObservableCollection<PriorityGroup>()
            };

            // DataContext is set before InitializeComponent so that XAML bindings resolve against
            // this view model as soon as the elements are created.
            DataContext = ViewModel;
            InitializeComponent();

            // Named controls exist only after InitializeComponent, so item sources and starting
            // texts are assigned after that call.
            LstSelectedPatients.ItemsSource = ViewModel.SelectedPatients;
            LstPriorityGroups.ItemsSource = ViewModel.FilteredPriorityGroups;
            CmbWaitTime.ItemsSource = ViewModel.WaitTimes;
            // The combo shows one wait-time constant while WaitTimeSetting starts from a different
            // one; WaitTime_Changed overwrites the property once the user picks an item.
            CmbWaitTime.Text = RmGridColumns.WaitTimeGreaterThanEqualTo90;
            WaitTimeSetting = RmGridColumns.WaitTimeNull;
            CmbServiceRelated.ItemsSource = ViewModel.ServiceRelatedValues;
            CmbServiceVisit.ItemsSource = ViewModel.ScVisitValues;
            // Service flags start at BOTH and the sort starts at Default. Clear_Click later resets
            // the two flags to BOTH but leaves the sort unchanged.
            CmbServiceRelated.Text = "BOTH";
            CmbServiceVisit.Text = "BOTH";
            CmbQuerySort.ItemsSource = ViewModel.SortFields;
            CmbQuerySort.Text = "Default";
            // Tick stops the timer again, so each run ends after a single tick.
            _dispatcherTimer.Tick += DispatcherTimerTick;
            _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 250);

            ((INotifyCollectionChanged)PatientSearchResults.Items).CollectionChanged += PatientSearchResults_CollectionChanged;
            ((INotifyCollectionChanged)LstSelectedPatients.Items).CollectionChanged += LstSelectedPatients_CollectionChanged;
            ((INotifyCollectionChanged)LstRequestTypes.Items).CollectionChanged += LstRequestTypes_CollectionChanged;
            ((INotifyCollectionChanged)LstClinics.Items).CollectionChanged += LstClinics_CollectionChanged;
            ((INotifyCollectionChanged)LstPriorityGroups.Items).CollectionChanged += LstPriorityGroups_CollectionChanged;

            // The search box gets keyboard focus first, and its GotFocus handler makes Find
            // Patient the default button.
            Keyboard.Focus(PatientSearchText);
        }

        public WaitListQueryFormViewModel ViewModel { get; }

        public string PatientSearchString { get; set; }

        /// <summary>
        /// Holds the ToString of the last wait-time item the user picked. It is set in the
        /// constructor and in WaitTime_Changed.
        /// </summary>
        public string WaitTimeSetting { get; set; }

        /// <summary>
        /// Becomes true only when the user confirms the record-count prompt after a successful
        /// query, just before the host window closes. Cancel on that prompt sets it to false.
        /// </summary>
        public bool SubmitClicked { get; set; }

        /// <summary>
        /// Runs the patient lookup off the UI thread. The previous list is cleared, GetPatients is
        /// called with the typed text and Keys.MaxPatientsToReturn, and the completion callback
        /// stores the result in PatientList.
        /// </summary>
        private void GetMatchingPatients()
        {
            // The text is read here on the UI thread and captured by the worker lambda, because
            // WPF controls can't be read from a background thread.
            var patientSearchText = PatientSearchText.Text;

            if (ViewModel.PatientList != null)
                ViewModel.PatientList.Clear();

            ViewModel.IsAsync = true;
            ViewModel.DoWorkAsync((s, args) =>
            {
                lock (args)
                {
                    args.Result = ViewModel.DataAccessService.GetPatients(patientSearchText, Keys.MaxPatientsToReturn);
                }

            }, (s, args) =>
            {
                lock (args)
                {
                    // A null result leaves PatientList as it was after the Clear above, so a
                    // failed lookup shows the emptied list rather than earlier matches.
                    if (args.Result == null) return;
                    ViewModel.PatientList = (IList<Patient>)args.Result;
                }

            }, true, false, "Searching Patients");
        }

        /// <summary>
        /// Enter starts a lookup only when at least three characters are typed: "SM" is ignored,
        /// while "SMI" searches. The Find Patient button has no such minimum.
        /// </summary>
        private void PatientSearchKey_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (PatientSearchText.Text.Length < 3) return;
                GetMatchingPatients();
            }
        }

        public void ExitClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// Closes whichever window hosts this control; when there is no host window, the call does
        /// nothing.
        /// </summary>
        private void CloseWindow()
        {
            var parentWindow = Window.GetWindow(this);
            parentWindow?.Close();
        }

        /// <summary>
        /// Selecting an entry in the selected-patients list removes that patient from it. Only the
        /// first added item is used.
        /// </summary>
        private void LstSelectedPatients_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;

            var patient = e.AddedItems[0] as Patient;
            ViewModel.SelectedPatients.Remove(patient);
            ViewModel.NotifyPropertyChanged("SelectedPatients");
        }

        /// <summary>
        /// Reacts to a selection change in the search results without adding anything. A blank
        /// item, or a patient already chosen (matched by IEN), only starts the unselect timer.
        /// Otherwise the selection prompts are fetched for the patient, and both outcomes end by
        /// starting the timer. Adding the patient happens in AddToSelectedPatients.
        /// </summary>
        private void PatientSearchResults_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;

            var patient = e.AddedItems[0] as Patient;

            if (patient == null)
            {
                _dispatcherTimer.Start();
                return;
            }

            if (ViewModel.SelectedPatients.Any(pat => patient.IEN == pat.IEN))
            {
                _dispatcherTimer.Start();
                return;
            }
           

            // The patient is passed by ref, so the call is able to replace the local reference.
            var result = ViewModel.DataAccessService.GetPatientSelectionPrompts(patient.IEN, ref patient);

            if (result == "0")
                _dispatcherTimer.Start();
            else
                _dispatcherTimer.Start();
        }

        /// <summary>
        /// Clears the result list's selection so the same row raises a selection change if it is
        /// picked again. The timer then stops so the unselect does not repeat.
        /// </summary>
        private void DispatcherTimerTick(object sender, EventArgs e)
        {
            PatientSearchResults.UnselectAll();
            _dispatcherTimer.Stop();
        }

        /// <summary>
        /// Pumps pending Windows Forms messages, blocks the UI thread for 250 ms, pumps again and
        /// then clears the result selection. The shared timer gives the same delay without
        /// blocking.
        /// </summary>
        private void SleepAndUnselect()
        {
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(250);
            System.Windows.Forms.Application.DoEvents();
            PatientSearchResults.UnselectAll();
        }

        /// <summary>
        /// Removes the clicked request type and recomputes the consult-urgency state from what
        /// remains. With none left, the urgency box is re-enabled. With exactly one, urgency is
        /// enabled only if its name contains CONSULT (case-insensitive), and IsPtCSchOnly follows
        /// whether it contains PTCSCH. With two or more, urgency is cleared and disabled.
        /// RemoveFromRequestTypes applies the same rules.
        /// </summary>
        private void LstRequestTypes_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;

            var reqType = e.AddedItems[0] as RequestType;
            ViewModel.FilteredRequestTypes.Remove(reqType);
            ViewModel.NotifyPropertyChanged("FilteredRequestTypes");

            if (LstRequestTypes.Items.Count == 0)
                ConsultUrgency.IsEnabled = true;

            if (LstRequestTypes.Items.Count == 1)
            {
                ConsultUrgency.IsEnabled = ViewModel.FilteredRequestTypes[0].RequestName.ToUpper().Contains("CONSULT");
                ViewModel.IsPtCSchOnly = ViewModel.FilteredRequestTypes[0].RequestName.ToUpper().Contains("PTCSCH");
            }

            if (LstRequestTypes.Items.Count > 1)
            {
                ConsultUrgency.Text = string.Empty;
                ConsultUrgency.IsEnabled = false;
            }
        }

        /// <summary>
        /// Validates the criteria, maps the wait-time text to a short code and builds the filter
        /// and sort strings on the UI thread. It then runs the query in the background; on
        /// completion it reports errors and asks the user to confirm the record count before
        /// closing.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {

            if (!ValidateQueryRules()) return;

            // Reset before the query so that a count left by an earlier query can't trigger the
            // confirmation prompt; the completion step reads this value after the fetch.
            Keys.WaitListQueryTotalRecords = 0;
            string waitTimeFilter = "";
            // Maps the combo text to the code BuildFilters receives. For example, "WAIT TIME 30-60
            // Days" contains "30-60" and yields "30-60". ALL DAYS is tested first. Text matching
            // none of the patterns leaves an empty string, and an empty combo sends
            // RmGridColumns.WaitTimeNull.
            if (string.IsNullOrEmpty(CmbWaitTime.Text))
                waitTimeFilter = RmGridColumns.WaitTimeNull;
            else
            {
                if (CmbWaitTime.Text.ToUpper().Contains("ALL DAYS"))
                    waitTimeFilter = "ALL DAYS";
                else if (CmbWaitTime.Text.Contains("<30"))
                    waitTimeFilter = "<30";
                else if (CmbWaitTime.Text.Contains("30-60"))
                    waitTimeFilter = "30-60";
                else if (CmbWaitTime.Text.Contains("60-90"))
                    waitTimeFilter = "60-90";
                else if (CmbWaitTime.Text.Contains(">=90"))
                    waitTimeFilter = ">=90";
            }
            // Clinics contribute only their IENs. Urgency is passed as the selected value, or as
            // null when the urgency text is empty.
            string filters = ViewModel.BuildFilters(waitTimeFilter,
                LstClinics.Items.Cast<ClinicServiceList>().Select(c => c.Ien),
                dtpOriginationDateBegin.SelectedDate, dtpOriginationDateEnd.SelectedDate,
                dtpDesiredDateBegin.SelectedDate, dtpDesiredDateEnd.SelectedDate,
                CmbServiceVisit.Text, CmbServiceRelated.Text,
                string.IsNullOrEmpty(ConsultUrgency.Text) ? null : Convert.ToString(ConsultUrgency.SelectedValue),
                CmbQuerySort.Text);
            // SortField turns the sort text into the value the data service receives separately
            // from the filter string.
            string Sort = ViewModel.SortField(CmbQuerySort.Text);

            ViewModel.IsAsync = true;
            ViewModel.DoWorkAsync((s, args) =>
            {
                lock (args)
                {
                    // Results are packed into one list for the completion step. Normally index 0
                    // holds the success flag and index 1 the error messages; on failure, index 0
                    // holds the caught exception alone.
                    List<object> results = new List<object>();
                    try
                    {
                        var errorMsgs = new List<string>();
                        var success = _dataAccessService.GetFilteredWaitListRecords(filters, "", true, Sort, errorMsgs);
                        // Stored right after the call returns, whatever the success flag says, so
                        // the next opening of the form restores these criteria. If the call
                        // throws, this line is skipped.
                        Keys.QueryFormCurrentFilter = filters;
                        results.Add(success);
                        results.Add(errorMsgs);
                    }
                    catch (Exception e)
                    {
                        results.Add(e);
                    }
                    args.Result = results;
                }

            }, (s, args) =>
            {
                lock (args)
                {
                    List<object> results = (List<object>)args.Result;

                    // An exception is wrapped and shown to the user, and the form stays open.
                    if (results[0] is Exception)
                    {
                        Keys.AlertUserError(null, new Exception("Error Processing Query", (Exception)results[0]), "Query Form");

                        return;
                    }

                    // Error messages are shown even when the query reported success, joined one
                    // per line.
                    if (results.Count > 1)
                    {
                        if (results[1] is List<string>)
                        {
                            var errorMsgs = (List<string>)results[1];
                            if (errorMsgs.Count > 0)
                                Keys.AlertUser(null, string.Join("\n", errorMsgs.ToArray()), "Query Form", MessageBoxImage.Asterisk);
                        }
                    }

                    // A false success flag stops here after any messages have been shown, leaving
                    // the form open.
                    if (results[0] is bool)
                    {
                        if (!(bool)results[0])
                            return;
                    }

                    // A count of zero shows no prompt and the form stays open. At 200 or more, the
                    // user is told that only the first 200 are shown. For example, 57 records
                    // gives "The current query produced 57 records." followed by the continue
                    // question.
                    if (Keys.WaitListQueryTotalRecords > 0)
                    {
                        string msg;
                        if (Keys.WaitListQueryTotalRecords >= 200)
                            msg = "The maximum number of results has been exceeded.  The first 200 will be displayed.  Do you wish to continue?";
                        else
                            msg = "The current query produced " + Keys.WaitListQueryTotalRecords + " records.\nDo you wish to continue?";

                        // OK sets SubmitClicked and closes the host window; Cancel leaves the form
                        // open for edits.
                        var result = MessageBox.Show(msg, "Request Query Confirmation", MessageBoxButton.OKCancel);
                        if (result == MessageBoxResult.OK)
                        {
                            SubmitClicked = true;
                            CloseWindow();
                        }
                        else
                        {
                            SubmitClicked = false;
                        }
                    }
                }

            }, true, true, "Requesting Records");
        }

        /// <summary>
        /// Returns whether the criteria meet at least one rule, and alerts the user when none is
        /// met. "types" needs 1 to 6 request types plus at least one clinic. Because ruleOne,
        /// ruleTwo and ruleThree all include types, the result comes down to patients or types. One
        /// patient with nothing else passes. Seven request types and a clinic with no patient fail.
        /// The other criteria alone never pass.
        /// </summary>
        private bool ValidateQueryRules()
        {
            bool patients = ViewModel.SelectedPatients.Count > 0;
            bool types = ViewModel.FilteredRequestTypes.Count > 0 && ViewModel.FilteredRequestTypes.Count < 7 && ViewModel.FilteredClinics.Count > 0;
            bool other = ((ViewModel.FilteredPriorityGroups.Count > 0) || !string.IsNullOrEmpty(CmbWaitTime.Text) || !string.IsNullOrEmpty(CmbServiceVisit.Text) || !string.IsNullOrEmpty(CmbServiceRelated.Text) || (dtpOriginationDateBegin.SelectedDate != null) || (dtpOriginationDateEnd.SelectedDate != null) || (dtpDesiredDateBegin.SelectedDate != null) || (dtpDesiredDateEnd.SelectedDate != null) || !string.IsNullOrEmpty(ConsultUrgency.Text));
            
            var ruleOne = patients & types;
            var ruleTwo = patients & other & types;
            var ruleThree = types;
            var ruleFour = patients;
            if (!ruleOne && !ruleTwo && !ruleThree && !ruleFour)
                Keys.AlertUser(this, "Incomplete search criteria selected. Please review the search criteria rules at the top of the window.", "Query Rule Validation", MessageBoxImage.Asterisk);
            return ruleOne || ruleTwo || ruleThree || ruleFour;
        }
        /// <summary>
        /// After a clinic is removed, urgency stays enabled only if no clinics remain; any
        /// remaining clinic clears and disables it. RemoveFromClinics follows the same rule.
        /// </summary>
        private void LstClinics_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;

            var clinic = e.AddedItems[0] as ClinicServiceList;
            ViewModel.FilteredClinics.Remove(clinic);
            ViewModel.NotifyPropertyChanged("FilteredClinics");

            if (LstClinics.Items.Count == 0)
                ConsultUrgency.IsEnabled = true;
            else
            {
                ConsultUrgency.Text = string.Empty;
                ConsultUrgency.IsEnabled = false;
            }
        }

        /// <summary>
        /// Selecting a priority-group entry removes it from the filter.
        /// </summary>
        private void LstPriorityGroups_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;

            var priorityGrp = e.AddedItems[0] as PriorityGroup;
            ViewModel.FilteredPriorityGroups.Remove(priorityGrp);
            ViewModel.NotifyPropertyChanged("FilteredPriorityGroups");
        }

        /// <summary>
        /// Opens the clinic picker next to the clinics filter image, seeding it with the current
        /// urgency and PtCSch-only flags. Once LaunchWindow returns, it copies back whether
        /// services or clinics were listed and rebuilds FilteredClinics from the picker's items
        /// marked IsSelected.
        /// </summary>
        private void LaunchClinicListWindow()
        {
            var clinicListView = new ClinicListView(_dataAccessService) { ViewModel = { ConsultUrgencyActivated = ViewModel.ConsultUrgencyActivated, IsPtCSchOnly = ViewModel.IsPtCSchOnly } };
            // The image's top-left corner is mapped into this control and then to screen
            // coordinates. Adding half the image's height and width gives its centre, which
            // becomes the window position.
            var tempPoint = ImgClinicsFilter.TransformToVisual(this).Transform(new Point(0, 0));
            var screenPoint = this.PointToScreen(tempPoint);

            var y = screenPoint.Y + (ImgClinicsFilter.Height / 2);
            var x = screenPoint.X + (ImgClinicsFilter.Width / 2);
            CLaunchWindow.LaunchWindow(clinicListView, "Clinics", 350, 250, y, x, "ClinicList", false, true, true);
            
            ViewModel.IsServiceList = clinicListView.ViewModel.IsServiceList;
            // FilteredClinics is cleared first, so after the loop it holds exactly the picker's
            // selected items, in picker order.
            ViewModel.FilteredClinics.Clear();
            foreach (var clinicService in clinicListView.ViewModel.ClinicServiceSelectionList)
            {
                if (clinicService.IsSelected)
                {
                    ViewModel.FilteredClinics.Add(clinicService);
                }
                else { ViewModel.FilteredClinics.Remove(clinicService); }
            }
            ViewModel.NotifyPropertyChanged("FilteredClinics");
            // Force clearing the focus from the Images
            Keyboard.Focus(LstClinics);
        }

        /// <summary>
        /// Resets any cursor override, such as the hand set by RequestTypeFilter_MouseMove, before
        /// the picker opens.
        /// </summary>
        private void Clinics_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Mouse.OverrideCursor = null;
            LaunchClinicListWindow();
        }

        /// <summary>
        /// Find Patient searches with any text length, unlike Enter in the search box.
        /// </summary>
        private void FindPatient_Click(object sender, RoutedEventArgs e)
        {
            GetMatchingPatients();
        }

        /// <summary>
        /// Choosing a wait time records it and clears all four date pickers, so wait time and date
        /// ranges don't combine. Each cleared picker raises DateTimePicker_SelectedDateChanged with
        /// a null date, which clears nothing further.
        /// </summary>
        private void WaitTime_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                WaitTimeSetting = e.AddedItems[0].ToString();
                if (!string.IsNullOrEmpty(WaitTimeSetting))
                {
                    dtpDesiredDateBegin.SelectedDate = null;
                    dtpDesiredDateEnd.SelectedDate = null;
                    dtpOriginationDateBegin.SelectedDate = null;
                    dtpOriginationDateEnd.SelectedDate = null;
                }
            }
        }

        /// <summary>
        /// Rebuilds the form from Keys.QueryFormCurrentFilter, the string saved by the last
        /// submitted query. The string splits on '|' into NAME^value entries, with list values
        /// separated by '~'. Each entry is tested against every key, so one entry can set more than
        /// one field. An empty saved filter leaves the constructor defaults in place.
        /// </summary>
        private void RequestQueryForm_Loaded(object sender, RoutedEventArgs e)
        {
            // Rendering mode is set before the early return, so it applies whether or not a filter
            // is restored.
            Keys.SetRenderingMode(this);
            if (string.IsNullOrEmpty(Keys.QueryFormCurrentFilter)) return;

            var allFilters = Keys.QueryFormCurrentFilter.Split('|');
            foreach (var singleFilter in allFilters)
            {
                if (singleFilter.ToUpper().Contains("CLINICS"))
                {
                    // Clinic IENs are looked up one at a time through GetPtCSchClinics, keeping
                    // only an exact IEN match. IENs with a null list or no match are skipped.
                    var clinics = singleFilter.Split('^')[1];
                    var clinicIens = clinics.Split('~');
                    ViewModel.IsServiceList = false;
                    foreach (var clinIen in clinicIens)
                    {
                        IList<Clinic> allClinics = _dataAccessService.GetPtCSchClinics(clinIen, null);
                        if (allClinics != null)
                        {
                            var selClin = allClinics.FirstOrDefault(c => c.ClinicIen == clinIen);
                            if (selClin != null)
                            {
                                var tempClinic = new ClinicServiceList { Name = selClin.ClinicName, Ien = selClin.ClinicIen };
                                ViewModel.FilteredClinics.Add(tempClinic);
                            }
                        }
                    }
                }

                // Service IENs are matched against one specialty list fetched once; the inner
                // break stops at the first matching IEN.
                if (singleFilter.ToUpper().Contains("SERVICES"))
                {
                    ViewModel.IsServiceList = true;
                    var apptReq = new AppointmentRequest(_dataAccessService);
                    var clinics = singleFilter.Split('^')[1];
                    var serviceIens = clinics.Split('~');
                    var specialties = apptReq.GetApptServiceSpecialties("");

                    foreach (var serviceIen in serviceIens)
                    {
                        foreach (ServiceSpecialty spec in specialties)
                        {
                            if (serviceIen == spec.Ien)
                            {
                                var service = new ClinicServiceList { Name = spec.Name, Ien = spec.Ien };
                                ViewModel.FilteredClinics.Add(service);
                                break;
                            }
                        }
                    }
                }

                // Each patient IEN is reloaded through GetPatient, and the object that call
                // returns is what gets added to SelectedPatients.
                if (singleFilter.ToUpper().Contains("PATIENTNAME"))
                {
                    var pats = singleFilter.Split('^')[1];
                    var patientIens = pats.Split('~');
                    foreach (var patientIen in patientIens)
                    {
                        var patient = new Patient(_dataAccessService) { IEN = patientIen };
                        var searchPat = _dataAccessService.GetPatient(ref patient);
                        ViewModel.SelectedPatients.Add(searchPat);
                    }
                }
                // SERVICERELATED and SCVISIT are matched with StartsWith including the separator,
                // whereas the other keys use Contains.
                if (singleFilter.ToUpper().StartsWith("SERVICERELATED^"))
                {
                    var val = singleFilter.Split('^')[1];
                    CmbServiceRelated.Text = val;
                }
                if (singleFilter.ToUpper().StartsWith("SCVISIT^"))
                {
                    var val = singleFilter.Split('^')[1];
                    CmbServiceVisit.Text = val;
                }
                // Rebuilds the combo text from the code. For example, WAITTIME^<30 becomes "WAIT
                // TIME <30 Days", and any value containing ALL becomes "WAIT TIME All Days". These
                // are the forms that Submit_Click maps back.
                if (singleFilter.ToUpper().Contains("WAITTIME"))
                {
                    var val = singleFilter.Split('^')[1];
                    if (val.ToUpper().Contains("ALL"))
                        val = "All";
                    val += " Days";
                    CmbWaitTime.Text = "WAIT TIME " + val;
                }
                // Restored groups are new objects flagged IsSelected and built from their names
                // only.
                if (singleFilter.ToUpper().Contains("PRIORITYGROUPS"))
                {
                    var prioGrps = singleFilter.Split('^')[1];
                    var grpVals = prioGrps.Split('~');
                    foreach (var grp in grpVals)
                    {
                        var prioGrp = new PriorityGroup { IsSelected = true, PriorityGroupName = grp };
                        ViewModel.FilteredPriorityGroups.Add(prioGrp);
                    }
                }
                if (singleFilter.ToUpper().Contains("REQUESTTYPE"))
                {
                    var reqType = singleFilter.Split('^')[1];
                    var reqTypes = reqType.Split('~');
                    // Single-letter codes map to request names. An unrecognised letter still adds
                    // an entry whose name stays unset.
                    foreach (var type in reqTypes)
                    {
                        var addReqType = new RequestType {IsSelected = true};
                        switch (type)
                        {
                            case "A":
                                addReqType.RequestName = "APPOINTMENT";
                                break;
                            case "V":
                                addReqType.RequestName = "VETERAN";
                                break;
                            case "R":
                                addReqType.RequestName = "PtCSch";
                                break;
                            case "E":
                                addReqType.RequestName = "EWL";
                                break;
                            case "C":
                                addReqType.RequestName = "CONSULT";
                                break;
                        }
                        ViewModel.FilteredRequestTypes.Add(addReqType);
                    }
                }

                // The '^' in the key keeps this test from matching the ORIGINATIONDATEEND entry.
                // An empty value clears the picker; anything else goes through DateTime.Parse.
                // Setting a date here raises DateTimePicker_SelectedDateChanged, which clears both
                // desired-date pickers.
                if (singleFilter.ToUpper().Contains("ORIGINATIONDATE^"))
                {
                    if (string.IsNullOrEmpty(singleFilter.Split('^')[1]))
                        dtpOriginationDateBegin.SelectedDate = null;
                    else
                        dtpOriginationDateBegin.SelectedDate = DateTime.Parse(singleFilter.Split('^')[1]);
                }
                if (singleFilter.ToUpper().Contains("ORIGINATIONDATEEND"))
                {
                    if (string.IsNullOrEmpty(singleFilter.Split('^')[1]))
                        dtpOriginationDateEnd.SelectedDate = null;
                    else
                        dtpOriginationDateEnd.SelectedDate = DateTime.Parse(singleFilter.Split('^')[1]);
                }
                // Same pattern for the desired-date pair. A non-null date here clears both
                // origination pickers through the change handler.
                if (singleFilter.ToUpper().Contains("DESIREDDATE^"))
                {
                    if (string.IsNullOrEmpty(singleFilter.Split('^')[1]))
                        dtpDesiredDateBegin.SelectedDate = null;
                    else
                        dtpDesiredDateBegin.SelectedDate = DateTime.Parse(singleFilter.Split('^')[1]);
                }
                if (singleFilter.ToUpper().Contains("DESIREDDATEEND"))
                {
                    if (string.IsNullOrEmpty(singleFilter.Split('^')[1]))
                        dtpDesiredDateEnd.SelectedDate = null;
                    else
                        dtpDesiredDateEnd.SelectedDate = DateTime.Parse(singleFilter.Split('^')[1]);
                }
                // Urgency is stored as an IEN and mapped back to its display name; an unknown IEN
                // gives empty text.
                if (singleFilter.ToUpper().Contains("URGENCY"))
                    ConsultUrgency.Text = GetConsultUrgencyText(singleFilter.Split('^')[1]);
                if (singleFilter.ToUpper().Contains("SORT"))
                    CmbQuerySort.Text = singleFilter.Split('^')[1];
            }
            // If no entry restored a wait time, the combo falls back to
            // RmGridColumns.WaitTimeNull.
            if (string.IsNullOrEmpty(CmbWaitTime.Text))
                CmbWaitTime.Text = RmGridColumns.WaitTimeNull;
            Keyboard.Focus(PatientSearchText);
        }

        /// <summary>
        /// Searches ConsultUrgencyValues in order and returns the Name of the first entry whose IEN
        /// matches, or an empty string when none does.
        /// </summary>
        private string GetConsultUrgencyText(string ien)
        {
            foreach (var consultType in ViewModel.ConsultUrgencyValues)
                if (ien == consultType.Ien)
                    return consultType.Name;
            return "";
        }

        /// <summary>
        /// Opens the request-type picker at the centre of its filter image, handing it the current
        /// list and urgency flag. It then rebuilds FilteredRequestTypes from the picker's items
        /// marked IsSelected and reapplies the consult-urgency rules.
        /// </summary>
        private void LaunchRequestTypeListWindow()
        {
            Mouse.OverrideCursor = null;
            var reqTypeListView = new RequestTypeListView { FilteredRequestTypes = ViewModel.FilteredRequestTypes, ViewModel = { ConsultUrgencyActivated = ViewModel.ConsultUrgencyActivated } };
            var tempPoint = ImgReqTypeFilter.TransformToVisual(this).Transform(new Point(0, 0));
            var screenPoint = PointToScreen(tempPoint);
            var y = screenPoint.Y + (ImgReqTypeFilter.Height / 2);
            var x = screenPoint.X + (ImgReqTypeFilter.Width / 2);
            CLaunchWindow.LaunchWindow(reqTypeListView, "Request Types", 250, 200, y, x, "RequestTypes", true, true, true);
            ViewModel.FilteredRequestTypes.Clear();
            foreach (var reqType in reqTypeListView.ViewModel.RequestSelectionList)
            {
                if (reqType.IsSelected)
                {
                    ViewModel.FilteredRequestTypes.Add(reqType);
                }
                else { ViewModel.FilteredRequestTypes.Remove(reqType); }
            }
            ViewModel.NotifyPropertyChanged("FilteredRequestTypes");
            // Same count rules as RemoveFromRequestTypes, but here the name tests are
            // case-sensitive: a single type must contain "CONSULT" or "PtCSch" exactly as written.
            if (ViewModel.FilteredRequestTypes.Count == 0)
                ConsultUrgency.IsEnabled = true;
            if (ViewModel.FilteredRequestTypes.Count == 1)
            {
                ConsultUrgency.IsEnabled = ViewModel.FilteredRequestTypes[0].RequestName.Contains("CONSULT");
                ViewModel.IsPtCSchOnly = ViewModel.FilteredRequestTypes[0].RequestName.Contains("PtCSch");
            }
            if (ViewModel.FilteredRequestTypes.Count > 1)
            {
                ConsultUrgency.Text = string.Empty;
                ConsultUrgency.IsEnabled = false;
            }
            // Force clearing the focus from the Images
            Keyboard.Focus(LstRequestTypes);
        }

        /// <summary>
        /// Unlike the clinic and priority-group handlers, this one marks the mouse-down handled
        /// before opening the picker, so the event routes no further.
        /// </summary>
        private void RequestTypes_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Mouse.OverrideCursor = null;
            e.Handled = true;
            LaunchRequestTypeListWindow();
        }

        /// <summary>
        /// Follows the same pattern for priority groups: open at the image centre with the current
        /// list, then keep only the items marked IsSelected.
        /// </summary>
        private void LaunchPriortyGroupListWindow()
        {
            var priorityGrpListView = new PriorityGroupListView { FilteredPriorityGroups = ViewModel.FilteredPriorityGroups };
            var tempPoint = ImgPrtyGrpFilter.TransformToVisual(this).Transform(new Point(0, 0));
            var screenPoint = this.PointToScreen(tempPoint);

            var y = screenPoint.Y + (ImgPrtyGrpFilter.Height / 2);
            var x = screenPoint.X + (ImgPrtyGrpFilter.Width / 2);
            CLaunchWindow.LaunchWindow(priorityGrpListView, "Priority Groups", 380, 225, y, x, "PriorityGroups", true, true, true);
            // Cleared before rebuilding, so the final list is the picker's selected items, in
            // picker order.
            ViewModel.FilteredPriorityGroups.Clear();
            foreach (var grp in priorityGrpListView.ViewModel.PriorityGroupSelectionList)
            {
                if (grp.IsSelected)
                {
                    ViewModel.FilteredPriorityGroups.Add(grp);
                }
                else { ViewModel.FilteredPriorityGroups.Remove(grp); }
            }
            ViewModel.NotifyPropertyChanged("FilteredPriorityGroups");
            // Force clearing the focus from the Images
            Keyboard.Focus(LstPriorityGroups);
        }

        private void PriorityGroups_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Mouse.OverrideCursor = null;
            LaunchPriortyGroupListWindow();
        }

        /// <summary>
        /// After the user confirms, this empties the patient, type, clinic and group lists, resets
        /// the flags, dates and urgency, and sets the wait time to "WAIT TIME All Days". It also
        /// empties both saved filter strings, so the next load restores nothing.
        /// </summary>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show("Click OK to clear the current filter.", "Clear Filter", MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                ViewModel.SelectedPatients.Clear();
                ViewModel.FilteredRequestTypes.Clear();
                ViewModel.FilteredClinics.Clear();
                ViewModel.FilteredPriorityGroups.Clear();
                CmbServiceRelated.Text = "BOTH";
                CmbServiceVisit.Text = "BOTH";
                dtpOriginationDateBegin.SelectedDate = null;
                dtpOriginationDateEnd.SelectedDate = null;
                dtpDesiredDateBegin.SelectedDate = null;
                dtpDesiredDateEnd.SelectedDate = null;
                ConsultUrgency.Text = "";
                CmbWaitTime.Text = "WAIT TIME All Days";
                Keys.WaitListCurrentFilter = string.Empty;
                Keys.QueryFormCurrentFilter = string.Empty;
            }
        }

        /// <summary>
        /// Sets a global cursor override; the preview mouse-down handlers reset it to null before
        /// opening a picker.
        /// </summary>
        private void RequestTypeFilter_MouseMove(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void StackPanelRequestTypeFilter_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void QueryText_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void StackPanelClinicFilter_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void StackPanelPriorityGroupFilter_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Choosing a named urgency sets ConsultUrgencyActivated and disables the desired-date
        /// pickers. When the list holds clinics rather than services, it also empties that list.
        /// Clearing the urgency re-enables the pickers.
        /// </summary>
        private void UrgencyValue_Changed(object sender, SelectionChangedEventArgs e)
        {
            var urgency = ConsultUrgency.SelectedItem as ConsultUrgency;
            if (urgency != null && !string.IsNullOrEmpty(urgency.Name))
            {
                ViewModel.ConsultUrgencyActivated = true;
                dtpDesiredDateBegin.IsEnabled = false;
                dtpDesiredDateEnd.IsEnabled = false;
                if (!ViewModel.IsServiceList)
                {
                    if (LstClinics.Items.Count > 0)
                    {
                        ViewModel.FilteredClinics.Clear();
                        ViewModel.NotifyPropertyChanged("FilteredClinics");
                    }
                }
            }
            else
            {
                ViewModel.ConsultUrgencyActivated = false;
                dtpDesiredDateBegin.IsEnabled = true;
                dtpDesiredDateEnd.IsEnabled = true;
            }
        }

        private void Clinics_Click(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// While the search box has focus, Enter triggers Find Patient; when focus leaves it, Enter
        /// goes back to Submit.
        /// </summary>
        private void PatientSearchText_GotFocus(object sender, RoutedEventArgs e)
        {
            BtnSubmitClick.IsDefault = false;
            BtnFindPatient.IsDefault = true;
        }

        private void PatientSearchText_LostFocus(object sender, RoutedEventArgs e)
        {
            BtnSubmitClick.IsDefault = true;
            BtnFindPatient.IsDefault = false;
        }

        /// <summary>
        /// Alt-key shortcuts move focus to a button or combo without activating it. Any other
        /// modifier set, including Alt combined with Shift, is ignored.
        /// </summary>
        private void HotKeyHandler(Key k)
        {
            if (Keyboard.Modifiers != ModifierKeys.Alt) return;
            switch (k)
            {
                case Key.L: //Clear
                    Keyboard.Focus(BtnClearClick);
                    break;
                case Key.S: //Search
                    Keyboard.Focus(BtnSubmitClick);
                    break;
                case Key.C: //Cancel
                    Keyboard.Focus(BtnExitClick);
                    break;
                case Key.F: //Find Patient
                    Keyboard.Focus(BtnFindPatient);
                    break;
                case Key.W: //Waittime
                    Keyboard.Focus(CmbWaitTime);
                    break;
                case Key.V: //Service Visit
                    Keyboard.Focus(CmbServiceVisit);
                    break;
                case Key.N: //Service Related
                    Keyboard.Focus(CmbServiceRelated);
                    break;
                case Key.U: //Urgency
                    Keyboard.Focus(ConsultUrgency);
                    break;
                case Key.P: //Sort By
                    Keyboard.Focus(CmbQuerySort);
                    break;
            }
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so
            // SystemKey is used in that case.
            var key = (e.Key == Key.System ? e.SystemKey : e.Key);
            HotKeyHandler(key);
        }

        /// <summary>
        /// Adds the highlighted search result. Blank items and IEN duplicates are skipped, and a
        /// "0" from GetPatientSelectionPrompts also leaves the patient out. Every path past the
        /// empty-list check ends by starting the timer, so the highlight clears 250 ms later.
        /// </summary>
        private void AddToSelectedPatients()
        {
            if (!PatientSearchResults.HasItems) return;
            var patient = PatientSearchResults.SelectedItem as Patient;
            int prevSelected = PatientSearchResults.SelectedIndex;
            if (patient == null)
            {
                _dispatcherTimer.Start();
                return;
            }

            if (ViewModel.SelectedPatients.Any(pat => patient.IEN == pat.IEN))
            {
                _dispatcherTimer.Start();
                return;
            }
            
            var result = ViewModel.DataAccessService.GetPatientSelectionPrompts(patient.IEN, ref patient);
            if (result == "0")
            {
                _dispatcherTimer.Start();
            }
            else
            {
                ViewModel.SelectedPatients.Add(patient);
                // The earlier index is re-applied after the add, keeping the highlight on the same
                // row until the timer clears it.
                PatientSearchResults.SelectedIndex = prevSelected;
                _dispatcherTimer.Start();
            };
        }

        /// <summary>
        /// Marks the click handled before adding, so it doesn't route further.
        /// </summary>
        private void PatientSearchResults_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            AddToSelectedPatients();
        }

        /// <summary>
        /// Space or Enter with no modifier adds the highlighted patient; any other key keeps the
        /// list's normal navigation.
        /// </summary>
        private void PatientSearchResults_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space && e.Key != Key.Return)
                return;
            if (Keyboard.Modifiers != ModifierKeys.None)
                return;

            AddToSelectedPatients();
            e.Handled = true;
        }

        /// <summary>
        /// Removes the highlighted entry from SelectedPatients and raises the change notification.
        /// </summary>
        private void RemoveFromSelectedPatients()
        {
            if (!LstSelectedPatients.HasItems) return;
            var patient = LstSelectedPatients.SelectedItem as Patient;
            ViewModel.SelectedPatients.Remove(patient);
            ViewModel.NotifyPropertyChanged("SelectedPatients");
        }

        private void LstSelectedPatients_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RemoveFromSelectedPatients();
            e.Handled = true;
        }

        private void LstSelectedPatients_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space && e.Key != Key.Return)
                return;
            if (Keyboard.Modifiers != ModifierKeys.None)
                return;

            RemoveFromSelectedPatients();
            e.Handled = true;
        }

        /// <summary>
        /// Removes the highlighted request type and recomputes urgency from the remaining count,
        /// using the same case-insensitive rules as LstRequestTypes_Changed.
        /// </summary>
        private void RemoveFromRequestTypes()
        {
            if (!LstRequestTypes.HasItems) return;
            var reqType = LstRequestTypes.SelectedItem as RequestType;
            ViewModel.FilteredRequestTypes.Remove(reqType);
            ViewModel.NotifyPropertyChanged("FilteredRequestTypes");

            if (LstRequestTypes.Items.Count == 0)
                ConsultUrgency.IsEnabled = true;

            if (LstRequestTypes.Items.Count == 1)
            {
                ConsultUrgency.IsEnabled = ViewModel.FilteredRequestTypes[0].RequestName.ToUpper().Contains("CONSULT");
                ViewModel.IsPtCSchOnly = ViewModel.FilteredRequestTypes[0].RequestName.ToUpper().Contains("PTCSCH");
            }

            if (LstRequestTypes.Items.Count > 1)
            {
                ConsultUrgency.Text = string.Empty;
                ConsultUrgency.IsEnabled = false;
            }
        }

        private void LstRequestTypes_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RemoveFromRequestTypes();
            e.Handled = true;
        }

        private void LstRequestTypes_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space && e.Key != Key.Return)
                return;
            if (Keyboard.Modifiers != ModifierKeys.None)
                return;

            RemoveFromRequestTypes();
            e.Handled = true;
        }

        /// <summary>
        /// Removes the highlighted clinic, then enables urgency only when the clinic list is empty.
        /// </summary>
        private void RemoveFromClinics()
        {
            if (!LstClinics.HasItems) return;
            var clinic = LstClinics.SelectedItem as ClinicServiceList;
            ViewModel.FilteredClinics.Remove(clinic);
            ViewModel.NotifyPropertyChanged("FilteredClinics");

            if (LstClinics.Items.Count == 0)
                ConsultUrgency.IsEnabled = true;
            else
            {
                ConsultUrgency.Text = string.Empty;
                ConsultUrgency.IsEnabled = false;
            }
        }

        private void LstClinics_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RemoveFromClinics();
            e.Handled = true;
        }

        private void LstClinics_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space && e.Key != Key.Return)
                return;
            if (Keyboard.Modifiers != ModifierKeys.None)
                return;

            RemoveFromClinics();
            e.Handled = true;
        }

        private void RemoveFromPriorityGroups()
        {
            if (!LstPriorityGroups.HasItems) return;
            var priorityGrp = LstPriorityGroups.SelectedItem as PriorityGroup;
            ViewModel.FilteredPriorityGroups.Remove(priorityGrp);
            ViewModel.NotifyPropertyChanged("FilteredPriorityGroups");
        }

        private void LstPriorityGroups_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RemoveFromPriorityGroups();
            e.Handled = true;
        }

        private void LstPriorityGroups_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space && e.Key != Key.Return)
                return;
            if (Keyboard.Modifiers != ModifierKeys.None)
                return;

            RemoveFromPriorityGroups();
            e.Handled = true;
        }

        /// <summary>
        /// Tab with no modifier on the Exit button wraps focus back to the search box; Shift+Tab
        /// keeps the normal order.
        /// </summary>
        private void BtnExitClick_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.None)
                if (e.Key == Key.Tab)
                {
                    e.Handled = true;
                    Keyboard.Focus(PatientSearchText);
                }
        }

        /// <summary>
        /// Whenever the results change, the first realised item gets tab index 20 so that Tab can
        /// reach the list. If that container isn't generated yet, ContainerFromIndex returns null
        /// and nothing is set.
        /// </summary>
        private void PatientSearchResults_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (PatientSearchResults.HasItems)
            {
                var listBoxItem = PatientSearchResults.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                if (listBoxItem != null)
                {
                    KeyboardNavigation.SetTabIndex(listBoxItem, 20);
                }
            }
        }

        /// <summary>
        /// Tab index 30 puts the selected-patients list after the results (20) and before request
        /// types (50), clinics (70) and priority groups (90).
        /// </summary>
        private void LstSelectedPatients_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (LstSelectedPatients.HasItems)
            {
                var listBoxItem = LstSelectedPatients.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                if (listBoxItem != null)
                {
                    KeyboardNavigation.SetTabIndex(listBoxItem, 30);
                }
            }
        }

        /// <summary>
        /// Gives the first request-type item tab index 50, between the selected patients and the
        /// clinics.
        /// </summary>
        private void LstRequestTypes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (LstRequestTypes.HasItems)
            {
                var listBoxItem = LstRequestTypes.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                if (listBoxItem != null)
                {
                    KeyboardNavigation.SetTabIndex(listBoxItem, 50);
                }
            }
        }

        /// <summary>
        /// Gives the first clinic item tab index 70, between request types and priority groups.
        /// </summary>
        private void LstClinics_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (LstClinics.HasItems)
            {
                var listBoxItem = LstClinics.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                if (listBoxItem != null)
                {
                    KeyboardNavigation.SetTabIndex(listBoxItem, 70);
                }
            }
        }

        /// <summary>
        /// Gives the first priority-group item tab index 90, the highest of the five lists.
        /// </summary>
        private void LstPriorityGroups_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (LstPriorityGroups.HasItems)
            {
                var listBoxItem = LstPriorityGroups.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                if (listBoxItem != null)
                {
                    KeyboardNavigation.SetTabIndex(listBoxItem, 90);
                }
            }
        }

        /// <summary>
        /// Space or Enter with no modifier on the request-type image opens the same picker as a
        /// mouse click.
        /// </summary>
        private void ImgReqTypeFilter_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space && e.Key != Key.Return)
                return;
            if (Keyboard.Modifiers != ModifierKeys.None)
                return;

            LaunchRequestTypeListWindow();
            e.Handled = true;
        }

        private void Clinics_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space && e.Key != Key.Return)
                return;
            if (Keyboard.Modifiers != ModifierKeys.None)
                return;

            e.Handled = true;
            LaunchClinicListWindow();
        }

        private void PriorityGroups_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space && e.Key != Key.Return)
                return;
            if (Keyboard.Modifiers != ModifierKeys.None)
                return;

            e.Handled = true;
            LaunchPriortyGroupListWindow();
        }

        /// <summary>
        /// Keeps the two date ranges exclusive. Pickers are identified by name prefix, so Begin and
        /// End behave alike. A non-null origination date clears both desired pickers, and a
        /// non-null desired date clears both origination pickers. Each cleared picker re-enters
        /// this handler with a null date, which ends the chain.
        /// </summary>
        private void DateTimePicker_SelectedDateChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            var dateTimePicker = (DateTimePicker)sender;
            if (dateTimePicker.Name.StartsWith("dtpOriginationDate"))
            {
                if (dateTimePicker.SelectedDate != null)
                {
                    dtpDesiredDateBegin.SelectedDate = null;
                    dtpDesiredDateEnd.SelectedDate = null;
                }
            }
            if (dateTimePicker.Name.StartsWith("dtpDesiredDate"))
            {
                if (dateTimePicker.SelectedDate != null)
                {
                    dtpOriginationDateBegin.SelectedDate = null;
                    dtpOriginationDateEnd.SelectedDate = null;
                }
            }
        }
    }
}
