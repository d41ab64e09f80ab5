/*
 * Edits a user's preferences for the request grid: each column's filter flag, filter text,
 * service-list flag and sort order, plus two local settings, whether the grid loads on start and
 * the default calendar view. Column state lives in ColumnSettings. LoadUserPreferences parses
 * stored preference lines into it, and SaveCommand writes it back in the same line format and
 * hands the lines to CloseCallback. Each column's filter-changed event is routed to
 * HandleFilterChangedEvent, which keeps the date-style filters exclusive and narrows the
 * request-type choices when a clinic is filtered. The two local settings are read and written
 * through a new LocalSettingsService on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using Keys = ClinSchd.Infrastructure.Keys;
using System.Collections.ObjectModel;
using Microsoft.Practices.Composite.Presentation.Commands;
using BELBERIA.Presentation.Infrastructure.Resources;
using BELBERIA.Presentation.Infrastructure.Views;
using ClinSchd.Modules.DataAccess.Services.LocalSettings;

namespace ClinSchd.Modules.Ribbon.ViewModels
{
    public class UserPreferencesVM : BaseViewModel
    {
        public enum DefaultCalendarViews
        {
            Day,
            Week,
            Month,
            Timeline
        }

        private IDataAccessService _dataAccessService;
        /// <summary>
        /// Read once per instance; BuildRequestTypes refills RequestTypes from this array.
        /// </summary>
        private readonly string[] _appointmentRequestTypes = Keys.AppointmentRequestTypes.ToShortList().ToArray();
        public List<RequestType> RequestTypes { get; set; } = new List<RequestType>();
        public List<PriorityGroup> PriorityGroups { get; set; } = new List<PriorityGroup>();
        public List<DateTime> EnteredRRNoDates { get; set; } = new List<DateTime>();
        public List<DateTime> PreferredDates { get; set; } = new List<DateTime>();
        public List<string> MRTC { get; set; } = new List<string>() { "Yes", "No", "Both" };
        public List<Clinic> Clinics { get; set; } = new List<Clinic>();
        /// <summary>
        /// Unlike the list properties, this string itself is handed to the WAIT TIME column as its
        /// choices.
        /// </summary>
        public string WaitTime { get; set; } = "Wait Time";
        /// <summary>
        /// Receives null from CloseCommand and the serialized column lines from SaveCommand.
        /// </summary>
        public Action<List<string>> CloseCallback { get; set; }
        public ICommand DropEventCommand
        {
            get
            {
                // Any drop sets IsCleared back to false, undoing the flag that a reset sets.
                return GetCommand("DropEvent",
                    _ => { IsCleared = false; },
                    _ => true);
            }
        }

        /// <summary>
        /// LoadUserPreferences replaces this collection wholesale, while BuildColumnSettings clears
        /// and refills it in place.
        /// </summary>
        private ObservableCollection<ColumnSetting> _columnSettings = new ObservableCollection<ColumnSetting>();
        public ObservableCollection<ColumnSetting> ColumnSettings
        {
            get { return _columnSettings; }
            set { _columnSettings = value; NotifyPropertyChanged("ColumnSettings"); }
        }

        private bool _isCleared;
        public bool IsCleared
        {
            get { return _isCleared; }
            set { _isCleared = value; NotifyPropertyChanged("IsCleared"); }
        }

        #region Constructors
        /// <summary>
        /// The request-type and priority lists are filled before the columns are built, because
        /// BuildColumnSetting passes these same list objects as column choices. When stored
        /// preferences exist, they then replace the default columns.
        /// </summary>
        public UserPreferencesVM(IDataAccessService dataAccessService)
        {
            _dataAccessService = dataAccessService;
            ResetToDefaultCommand = new DelegateCommand<Window>(ExecuteResetToDefaultCommand);

            BuildRequestTypes(false);
            BuildPriorityGroups();
            BuildColumnSettings();
            if (Keys.UserPrefList != null) LoadUserPreferences(Keys.UserPrefList);
        }
        #endregion

        public Window View { get; set; }

        public void LoadUserPreferences(List<string> userPrefList)
        {
            // Handlers are detached from the current columns while the new set is built. The
            // finally block attaches them to whatever ColumnSettings holds at that point: the new
            // set on success, or the old set after an exception.
            EnableFilterChangedEvent(false);
            try
            {
                // staring with a completely empty list poses problems, so let's create this temporary
                // list & we'll assign it to the live ObservableCollection later.
                ObservableCollection<ColumnSetting> colSet = new ObservableCollection<ColumnSetting>();

                // a list of the available columns is helpful for comparison purposes
                var availableColumns = new List<ColumnSetting>();

                // an array of same length, initially filled with column settings in the way
                // they are stored in local settings, but later filled with column settings in
                // their ultimate cross-user form
                ColumnSetting[] cs = new ColumnSetting[Keys.RMGridDefaultColumnOrder.ToList().Count];

                // create the default/base item ColumnSettings
                foreach (string colName in Keys.RMGridDefaultColumnOrder.ToList())
                {
                    // When service-connected data is hidden, SCVISIT and PRIORITY are never
                    // offered, which leaves trailing empty slots in cs.
                    if (!ClinSchd.Infrastructure.Keys.RpcCalls.RpcValues.ServiceConnectedVisible)
                    {
                        if (colName == "SCVISIT")
                            continue;
                        if (colName == "PRIORITY")
                            continue;
                    }

                    availableColumns.Add(BuildColumnSetting(colName, false, "", false, ""));
                }

                // loop thru the available columns & assign each one it's user pref
                // and sort order based on local settings
                int prefIndex = 0;
                // Each line is matched by its upper-cased name to a column not yet used, which is
                // then removed. Unknown names, and any repeat of a name after the first, are
                // ignored. Example: lines for PID then SSN give cs[0] = PID and cs[1] = SSN, with
                // the other columns after them.
                if (userPrefList.Count > 0)
                {
                    foreach (string line in userPrefList)
                    {
                        string colName = ColumnName(line).ToUpper();

                        ColumnSetting cSet = availableColumns.FirstOrDefault(c => c.Name == colName);
                        if (cSet != null)
                        {
                            // The sort order goes through int and back to text, so the column
                            // receives an integer string.
                            cs[prefIndex] = BuildColumnSetting(colName, IsFiltered(line), FilterInfo(line), IsServiceList(line), SortOrder(line).ToString());
                            prefIndex += 1;
                            availableColumns.Remove(cSet);
                        }
                    }
                }

                // Columns with no stored line follow in default order, unfiltered and with no sort
                // order.
                foreach (ColumnSetting c in availableColumns)
                {
                    cs[prefIndex] = c;
                    prefIndex += 1;
                }

                // now transfer stuff to the empty list from earlier. yes the initial empty list
                // returned from the BuildColumnSettings method must be thrown away becuase we use 
                // the array we just built.
                // The slots of columns left out (SCVISIT, PRIORITY) stay empty and are not added.
                for (int j = 0; j < cs.Count(); j++) if (cs[j] != null) colSet.Add(cs[j]);

                // When the clinic filter names a clinic rather than a service list, CONSULT and
                // PROCEDURE are left out of the request choices, as HandleFilterChangedEvent does
                // on a live change.
                var clinicCol = colSet.FirstOrDefault(s => s.Name == "CLINIC/SERVICE");
                var reqTypeCol = colSet.FirstOrDefault(s => s.Name == "REQUEST");
                if ((clinicCol != null) && (reqTypeCol != null))
                {
                    BuildRequestTypes(clinicCol.IsFiltered && !clinicCol.IsServiceList);
                    reqTypeCol.Choices = RequestTypes;
                }
                ColumnSettings = colSet;
                // Local settings are reloaded here as well, so loading preferences also refreshes
                // the grid-load flag and the calendar view.
                LoadLocalSettings();
            }
            finally
            {
                EnableFilterChangedEvent(true);
            }
        }
        void EnableFilterChangedEvent(bool enable)
        {
            // Subscription is per item, so columns added later are covered only when this runs
            // again.
            if (ColumnSettings == null) return;
            foreach (ColumnSetting item in ColumnSettings)
                if (enable)
                    item.FilterChangedEvent += HandleFilterChangedEvent;
                else
                    item.FilterChangedEvent -= HandleFilterChangedEvent;
        }

        void BuildRequestTypes(bool forClinic)
        {
            // RequestTypes is cleared and refilled in place, so columns already holding this list
            // see the new contents.
            RequestTypes.Clear();
            foreach (var item in _appointmentRequestTypes)
            {
                // This is a substring test against the literal, so any item found inside
                // "CONSULT,PROCEDURE" is skipped, not only exact matches.
                if (forClinic && "CONSULT,PROCEDURE".Contains(item))
                {
                    continue;
                }
                RequestTypes.Add(new RequestType() { RequestName = item });
            }
        }
        void BuildPriorityGroups()
        {
            PriorityGroups.Clear();
            // Nine entries: the literal text "null" first, then "Group 1" through "Group 8".
            PriorityGroups.Add(new PriorityGroup() { PriorityGroupName = "null" });
            for (int i = 1; i <= 8; i++)
            {
                PriorityGroups.Add(new PriorityGroup() { PriorityGroupName = "Group " + i});
            }
        }

        ColumnSetting BuildColumnSetting(string name, bool isFiltered, string filterInfo, bool isServiceList, string sortOrder)
        {
            object choices = null;
            // Matching uses the upper-cased name, but the name is passed on as given; any column
            // not listed here gets null choices.
            switch (name.ToUpper())
            {
                case "REQUEST":
                    choices = RequestTypes;
                    break;
                case "WAIT TIME":
                    choices = WaitTime;
                    break;
                case "PRIORITY":
                    choices = PriorityGroups;
                    break;
                case "PID":
                    choices = PreferredDates;
                    break;
                case "ENTERED":
                    choices = EnteredRRNoDates;
                    break;
                case "CLINIC/SERVICE":
                    choices = Clinics;
                    break;
            }
            return new ColumnSetting(_dataAccessService, name, choices, isFiltered, filterInfo, isServiceList, sortOrder);
        }

        /// <summary>
        /// Rebuilds every default column unfiltered, including SCVISIT and PRIORITY whatever the
        /// service-connected setting. The call in finally attaches the filter handler to the newly
        /// added columns.
        /// </summary>
        void BuildColumnSettings()
        {
            EnableFilterChangedEvent(true);
            try
            {
                ColumnSettings.Clear();
                foreach (string name in Keys.RMGridDefaultColumnOrder.ToList())
                    ColumnSettings.Add(BuildColumnSetting(name, false, "", false, ""));

            }
            finally
            {
                EnableFilterChangedEvent(true);
            }
        }

        private void LoadLocalSettings()
        {
            LocalSettingsService ls = new LocalSettingsService();

            // The key must match the one ExecuteSaveRmGridSettingCommand writes. A missing value
            // means true, and a blank calendar view means Week.
            if (!ls.GetLocalSettingBool("LoadRmGirdOnLoad").HasValue)
                LoadRmGrid = true; // defaults true
            else
                LoadRmGrid = ls.GetLocalSettingBool("LoadRmGirdOnLoad").Value;

            var defaultCalendarViewSetting = ls.GetLocalSettingString("DefaultCalendarView");
            SelectedDefaultCalendarViewEnumValue = string.IsNullOrWhiteSpace(defaultCalendarViewSetting)
                ? DefaultCalendarViews.Week.ToString()
                : defaultCalendarViewSetting;
        }

        #region Properties

        private bool _loadRmGrid;
        public bool LoadRmGrid
        {
            get { return _loadRmGrid; }
            set { _loadRmGrid = value; NotifyPropertyChanged("LoadRmGrid"); }
        }

        public bool Reordered { get; set; }

        #endregion

        #region Methods for parsing the preference coming from the VistA parameter

        /// <summary>
        /// A line written by SaveCommand looks like "C;0;PID; : F;1;30;0; : S;2;". Its first
        /// colon-separated part carries the column number and name, the second the filter flag,
        /// filter text and service-list flag, and the third the sort order. These parsers pick
        /// those pieces out and trim them.
        /// </summary>
        public int ColumnNumber(string line)
        {             
             return line.Piece(":", 1).Piece(";", 2).Trim().ToIntDef(0);
        }

        public string ColumnName(string line)
        {
             return line.Piece(":", 1).Piece(";", 3).Trim();
        }

        public bool IsFiltered(string line)
        {
             // Only "1" counts as filtered, matching the "1" or "0" that SaveCommand writes.
             return line.Piece(":", 2).Piece(";", 2).Trim() == "1";
        }

        public string FilterInfo(string line)
        {
             return line.Piece(":", 2).Piece(";", 3).Trim();
        }

        public bool IsServiceList(string line)
        {
             // Only "1" counts as true; SaveCommand writes "1" or "0" here.
             return line.Piece(":", 2).Piece(";", 4).Trim() == "1";
        }

        public int SortOrder(string line)
        {
             return line.Piece(":", 3).Piece(";", 2).Trim().ToIntDef(0);
        }

        #endregion
        /// <summary>
        /// Only WAIT TIME, PID, ENTERED and CLINIC/SERVICE react; every other name does nothing.
        /// </summary>
        private void HandleFilterChangedEvent(ColumnSetting sender)
        {
            switch (sender.Name)
            {
                case "REQUEST":
                    break;
                case "WAIT TIME":
                    // The three date-style filters exclude one another. A non-empty WAIT TIME
                    // filter clears PID and ENTERED, and the PID and ENTERED cases below do the
                    // same for the other two. Example: setting a PID filter empties and unflags
                    // both WAIT TIME and ENTERED.
                    if (!string.IsNullOrEmpty(sender.FilterInfo))
                    {
                        var col = _columnSettings.FirstOrDefault(c => c.Name == "PID");
                        if (col != null)
                        {
                            col.SetFilterInfo(string.Empty);
                            col.IsFiltered = false;
                        }
                        col = _columnSettings.FirstOrDefault(c => c.Name == "ENTERED");
                        if (col != null)
                        {
                            col.SetFilterInfo(string.Empty);
                            col.IsFiltered = false;
                        }
                    }
                    break;
                case "PATIENT NAME":
                    break;
                case "MRTC":
                    break;
                case "SSN":
                    break;
                case "SCVISIT":
                    break;
                case "TELEPHONE":
                    break;
                case "PRIORITY":
                    break;
                case "PID":
                    if (!string.IsNullOrEmpty(sender.FilterInfo))
                    {
                        var col = _columnSettings.FirstOrDefault(c => c.Name == "WAIT TIME");
                        if (col != null)
                        {
                            col.SetFilterInfo(string.Empty);
                            col.IsFiltered = false;
                        }
                        col = _columnSettings.FirstOrDefault(c => c.Name == "ENTERED");
                        if (col != null)
                        {
                            col.SetFilterInfo(string.Empty);
                            col.IsFiltered = false;
                        }
                    }
                    break;
                case "ENTERED":
                    if (!string.IsNullOrEmpty(sender.FilterInfo))
                    {
                        var col = _columnSettings.FirstOrDefault(c => c.Name == "WAIT TIME");
                        if (col != null)
                        {
                            col.SetFilterInfo(string.Empty);
                            col.IsFiltered = false;
                        }
                        col = _columnSettings.FirstOrDefault(c => c.Name == "PID");
                        if (col != null)
                        {
                            col.SetFilterInfo(string.Empty);
                            col.IsFiltered = false;
                        }
                    }
                    break;
                case "REQUESTOR":
                    break;
                case "REQUESTED BY":
                    break;
                case "CLINIC/SERVICE":
                    {
                        // Both lookups are used without null checks, so both columns must exist in
                        // the collection.
                        ColumnSetting clinicCol = _columnSettings.FirstOrDefault(c => c.Name == "CLINIC/SERVICE");
                        ColumnSetting reqTypeCol = _columnSettings.FirstOrDefault(c => c.Name == "REQUEST");
                        BuildRequestTypes(clinicCol.IsFiltered && !clinicCol.IsServiceList);
                        reqTypeCol.Choices = RequestTypes;
                        if (clinicCol.IsFiltered && !clinicCol.IsServiceList)
                        {
                            // The request filter is stored as names joined by ", ". CONSULT and
                            // PROCEDURE are removed from it because they are no longer among the
                            // choices. Example: "A, CONSULT, B" becomes "A, B" and stays filtered,
                            // while "CONSULT" alone becomes empty and unfiltered.
                            if (!string.IsNullOrEmpty(reqTypeCol.FilterInfo))
                            {
                                var s = reqTypeCol.FilterInfo.Replace(", ", "^");
                                var sArray = s.Split('^').ToArray();
                                var l = new List<string>();
                                foreach (var item in sArray)
                                    if ((item != "CONSULT") && (item != "PROCEDURE"))
                                        l.Add(item);
                                if (l.Count == 0)
                                {
                                    reqTypeCol.FilterInfo = string.Empty;
                                    reqTypeCol.IsFiltered = false;
                                }
                                else
                                {
                                    reqTypeCol.FilterInfo = string.Join(", ", l.ToArray());
                                    reqTypeCol.IsFiltered = true;
                                }
                                // Recomputes the flag from the text, which gives the same result
                                // as the branch above.
                                reqTypeCol.IsFiltered = !string.IsNullOrEmpty(reqTypeCol.FilterInfo);
                            }
                        }
                    }
                    break;
                case "COMMENT":
                    break;
            }
        }
        /// <summary>
        /// The request-type and clinic/service filters must be both on or both off. If only one is
        /// set, the user is alerted and the method returns false. Example: REQUEST filtered with
        /// CLINIC/SERVICE unfiltered gives false.
        /// </summary>
        bool ValidateQueryRules()
        {
            var reqTypeCol = _columnSettings.FirstOrDefault(c => c.Name == "REQUEST");
            var clinicCol = _columnSettings.FirstOrDefault(c => c.Name == "CLINIC/SERVICE");
            var result = ((reqTypeCol.IsFiltered && clinicCol.IsFiltered) || (!reqTypeCol.IsFiltered && !clinicCol.IsFiltered));
            if (!result)
                Keys.AlertUser(View, "Incomplete search criteria selected.\nThe Clinic/Service and Request Type filters MUST be used together or not at all.", "User Preferences Validation", MessageBoxImage.Asterisk);
            return result;
        }
        #region Command Delegates

        public ICommand ResetToDefaultCommand { get; }
        /// <summary>
        /// After a yes, the two local settings are reset to true and Week and saved at once. The
        /// columns are only rebuilt in memory, and their defaults reach the callback only through a
        /// later SaveCommand.
        /// </summary>
        private void ExecuteResetToDefaultCommand(Window userPreferencesWindow)
        {
            var answer = TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Information,
                "Confirm Reset Preferences", "Are you sure you want to reset your User Preferences?",
                View, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.YESNO, null, null);
            if (answer)
            {
                IsCleared = true;
                LoadRmGrid = true;
                SelectedDefaultCalendarViewEnumValue = DefaultCalendarViews.Week.ToString();
                ExecuteSaveRmGridSettingCommand();
                ExecuteSaveDefaultCalendarViewSettingCommand();

                BuildColumnSettings();
            }
        }

        public bool IsClosing { get; private set; }
        /// <summary>
        /// Passes null to the callback, whereas SaveCommand passes the list of column lines.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return GetCommand("CloseCommand",
                    _ =>
                    {
                        IsClosing = true;
                        if (CloseCallback != null) { CloseCallback(null); }
                    },
                    _ => true);
            }
        }
        public ICommand SaveCommand
        {
            get
            {
                return GetCommand("SaveCommand",
                    _ =>
                    {
                        // Local settings are saved before validation, so they persist even when
                        // validation fails and no lines are sent. With no callback, only these two
                        // settings are saved.
                        ExecuteSaveRmGridSettingCommand();
                        ExecuteSaveDefaultCalendarViewSettingCommand(); 
                        if (CloseCallback != null)
                        {
                            if (!ValidateQueryRules())
                                return;

                            List<string> lines = new List<string>(); ;
                            int colNum = 0;
                            foreach (ColumnSetting col in ColumnSettings)
                            {
                                // Writes the format that the parsing methods read and numbers
                                // columns by their current position. The collection's order
                                // therefore becomes the stored column order, for example "C;0;PID;
                                // : F;1;30;0; : S;2;".
                                var p = "C;" + colNum.ToString() + ";" + col.Name + "; : F;" + (col.IsFiltered ? "1" : "0") + ";" + col.FilterInfo + ";" + (col.IsServiceList ? "1" : "0") + "; : S;" + col.SortOrder + ";";
                                lines.Add(p);
                                colNum += 1;
                            }
                            CloseCallback(lines);
                        }
                    },
                    _ => true);
            }
        }

        private void ExecuteSaveRmGridSettingCommand()
        {
            LocalSettingsService ls = new LocalSettingsService();
            ls.SaveLocalSetting("LoadRmGirdOnLoad", LoadRmGrid);
        }

        private void ExecuteSaveDefaultCalendarViewSettingCommand()
        {
            LocalSettingsService ls = new LocalSettingsService();
            ls.SaveLocalSetting("DefaultCalendarView", SelectedDefaultCalendarViewEnumValue);
        }

        /// <summary>
        /// Clears every local setting, then reloads, which applies the defaults of true and Week.
        /// </summary>
        private void ClearLocalSettings()
        {
            LocalSettingsService ls = new LocalSettingsService();
            ls.ClearLocalSettings();
            this.LoadLocalSettings();
        }
        #endregion

        /// <summary>
        /// Names of DefaultCalendarViews in declaration order: Day, Week, Month, Timeline.
        /// </summary>
        public IEnumerable<string> DefaultCalendarViewEnumValues => Enum.GetNames(typeof(DefaultCalendarViews)).Cast<string>();

        private string _selectedDefaultCalendarViewEnumValue;
        /// <summary>
        /// Holds a view name as text. LoadLocalSettings stores whatever was saved and substitutes
        /// Week only for a blank value.
        /// </summary>
        public string SelectedDefaultCalendarViewEnumValue
        {
            get { return _selectedDefaultCalendarViewEnumValue; }
            set
            {
                _selectedDefaultCalendarViewEnumValue = value;
                NotifyPropertyChanged("SelectedDefaultCalendarViewEnumValue");
            }
        }
    }
}
