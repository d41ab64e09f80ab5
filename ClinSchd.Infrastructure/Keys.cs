/*
 * Holds the scheduling client's shared state and constants as static members. This includes the
 * logged-in user and session values, the selected patient, clinic and request, cached data tables,
 * wait-list tables, remote procedure names, category names and the brushes used to paint them.
 * Many members are public mutable statics with no locking, so every window and service reads and
 * writes the same values, and the SelectedPatient setter reaches into open windows. The nested
 * Methods class parses century-coded and text dates, formats phone numbers, rounds times and tests
 * overlap. The alert methods give each message box they show an owner window, falling back to
 * MainWindow, so MainWindow should be set before they or CurrentScreenDimensions run.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Telerik.Windows.Controls;
using System.Data;
using ClinSchd.Infrastructure.Controls;
using System.Windows.Controls;
using ClinSchd.Infrastructure.Models;
using System.Reflection;
using WindowsFormsScreen = System.Windows.Forms.Screen;
using DrawingRectangle = System.Drawing.Rectangle;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;

namespace ClinSchd.Infrastructure
{
    public static class Keys
    {
        public static CCOWBase CCOW;
        public static string CCOWToken;
        public static string CCOWDomainName;
        public static string CCOWDomainIEN;
        public static bool CCOWEnabled;
        public static bool HavePatientData;
        public static bool SendPatientData;
        public static bool DisplayAmieCandPPrompts;

        /// <summary>
        /// The search limits and defaults below are plain public statics, so the numbers shown are
        /// only starting values and any code can change them while the application runs.
        /// </summary>
        public static int ClinSetSearchCharMin = 2;
        public static int ClinStopSearchCharMin = 2;
        public static int ClinicResourceSearchCharMin = 2;
        public static int ClinicHResourceSearchCharMin = 2;
        public static int ClinicResourceSearchMaxRecords = 50;
        public static int ClinicResourceSearchGetNextWithin = 8;
        public static int PatientSearchCharMin = 3;
        public static int ProviderSearchCharMin = 3;
        public static int ProviderSearchMaxRecords = 50;
        public static int ProviderSearchGetNextWithin = 8;
        /// <summary>
        /// Upper bound, in minutes, for the entries TimeScaleList builds; changing it changes the
        /// list on the next read of TimeScaleList.
        /// </summary>
        public static int NewAppointmentMaxDuration = 240;
        public static SlotsAvailable AppointmentSlots { get; set; }
        public static string ApplicationVersion
        {
            get
            {
                Version version = Assembly.GetEntryAssembly().GetName().Version;
                return string.Format("[v{0}.{1}.{2}.{3}]", version.Major, version.Minor, version.Build, version.Revision);
            }
        }
        public static IList<CHoliday> Holidays { get; set; }
        public static bool IsAddAppointmentOrLeftClickOnScheduler { get; set; }
        public static bool EnableScheduleDragAndDrop = true;
        public static int AsyncCount = 0;
        public static double SearchTimerInterval = 1000;
        /// <summary>
        /// These settings are read once, when Keys is first touched. A missing MaxPatientsToReturn
        /// key makes Convert.ToInt32 of a null string return 0. Non-numeric text throws inside the
        /// type initializer, so the first access to any Keys member then fails with
        /// TypeInitializationException.
        /// </summary>
        public readonly static int MaxPatientsToReturn = Convert.ToInt32(ConfigurationManager.AppSettings["MaxPatientsToReturn"]);
        public readonly static string CCOWHost = ConfigurationManager.AppSettings["CCOWHost"];
        /// <summary>
        /// Follows the same rule as MaxPatientsToReturn: an absent CCOWPort setting becomes 0, and
        /// non-numeric text makes the Keys type initializer throw.
        /// </summary>
        public readonly static int CCOWPort = Convert.ToInt32(ConfigurationManager.AppSettings["CCOWPort"]);
        public readonly static string CCOWNSpace = ConfigurationManager.AppSettings["CCOWNSpace"];

        public static string AuthenticationCert { get; set; }

        public static bool VARWebServiceConfigured
        {
            get
            {
                string ensConfigPath = string.Empty;
                string ensConfigPassword = string.Empty;
                string ensConfigUnlockPassword = string.Empty;

                if (string.IsNullOrEmpty(ensConfigPath) || string.IsNullOrEmpty(ensConfigPassword) || string.IsNullOrEmpty(ensConfigUnlockPassword))
                {
                    return false;
                }
                return true;
            }
        }

        public static string LastRecordUnlocked { get; set; }
        public static bool IsEwlTransfer { get; set; }
        public static string MrtcCloseRequestIen { get; set; }
        public static string WaitListQueryLastRec { get; set; }
        public static int WaitListQueryTotalRecords { get; set; }
        public static string WaitListCurrentFilter { get; set; }
        public static string WaitListCurrentSort { get; set; }
        public static string QueryFormCurrentFilter { get; set; }
        public static string WaitListQueryType { get; set; }
        public static Window MainWindow { get; set; }
        public static string TraceSessionId { get; set; }
        public static string LoggedInUser { get; set; }
        public static string LoggedInUserIen { get; set; }
        public static string LoggedInUserAccessCode { get; set; }
        public static string LoggedInUserVerifyCode { get; set; }
        public static string LoggedInUserTokenCode { get; set; }
        public static bool LoggedInUserMasterOverbook { get; set; }
        public static bool LoggedInUserRegularOverbook { get; set; }
        public static bool LoggedInUserSDWLMenuKey { get; set; }
        public static bool LoggedInUserSDECViewOnlyKey { get; set; }
        public static bool IsCallCenterUser { get; set; }
        public static string ScheduleRequestType { get; set; }
        public static bool IsAvailabilitySearch { get; set; }
        public static string PrerequisiteWindowRequestIen { get; set; }
        public static string DefaultFacilityFontSize { get; set; }
        public static ServerPrinter SelectedServerPrinter { get; set; }
        public static string[] SignonResponse { get; set; }
        /// <summary>
        /// Builds a new list on every read, so callers may change the result without affecting
        /// later reads, and a changed NewAppointmentMaxDuration takes effect at once.
        /// </summary>
        public static IList<TimeScaleModel> TimeScaleList
        {
            get
            {
                IList<TimeScaleModel> scales = new List<TimeScaleModel>();
                int count = 0;
                // Steps in fives from 10 to NewAppointmentMaxDuration and keeps multiples of 10 or
                // 15. With the default 240 that gives 10, 15, 20, 30, 40, 45, 50, 60 and so on: 24
                // multiples of 10 plus 16 of 15 minus 8 counted twice, so 32 entries numbered 0 to
                // 31 by count.
                for (int i = 10; i <= NewAppointmentMaxDuration; i = i + 5)
                    if (i % 10 == 0 || i % 15 == 0)
                        scales.Add(new TimeScaleModel(count++, i.ToString()));
                return scales;
            }
        }
        public static AppointmentRequest SelectedAppointmentRequest { get; set; }
        public static AppointmentRequest SelectedPatientAppointmentRequest { get; set; }
        public static RPMSClinic SelectedClinic { get; set; }
        public static bool SameClinicSelected { get; set; }
        /// <summary>
        /// Both preference holders start as empty instances, so reads made before preferences are
        /// loaded get an empty object or list rather than null.
        /// </summary>
        public static UserPreferences UserPreferences { get; set; } = new UserPreferences();
        public static List<string> UserPrefList { get; set; } = new List<string>();
        public static string UsersTempFolder = "Vista Scheduling";
        public static string MaxWaitListRecordsToReturn = "25";

        public static int RPCExecutingCount = 0;

        /// <summary>
        /// Backing field for SelectedPatient; assign through the property so that the window and
        /// request cleanup below runs.
        /// </summary>
        private static Patient selectedPatient;
        /// <summary>
        /// The setter clears patient-bound state before storing the new value. Setting null, or a
        /// patient whose IEN differs from the current one, closes every window titled
        /// "Prerequisites" and nulls SelectedAppointmentRequest. Setting a patient when none was
        /// selected, or re-setting the same IEN, leaves both alone.
        /// </summary>
        public static Patient SelectedPatient
        {
            get { return selectedPatient; }
            set
            {
                // The null case is tested first, so clearing the selection never dereferences
                // value.IEN; the IEN comparison runs only when both the old and new patients
                // exist.
                if (value == null)
                {
                    closePrerequisitesWindows();
                    SelectedAppointmentRequest = null;
                }
                else if (selectedPatient != null && selectedPatient.IEN != value.IEN)
                {
                    closePrerequisitesWindows();
                    SelectedAppointmentRequest = null;
                }
                // Stored only after the cleanup, so during closePrerequisitesWindows the property
                // still returns the outgoing patient.
                selectedPatient = value;
            }
        }

        /// <summary>
        /// Matches window titles case-insensitively, since each title is lowered before comparing
        /// with "prerequisites", and closes every match among the application's windows. It needs
        /// Application.Current, so it must run inside a running WPF application.
        /// </summary>
        public static void closePrerequisitesWindows()
        {
            var openWindow= Application.Current.Windows;
            foreach (Window item in openWindow)
                if (item.Title.ToLower() == "prerequisites")
                    item.Close();
        }
        public static string PatientIen_SensitiveRecordCheck { get; set; } = null;
        public static DateTime? SelectedAppointmentInitialDesiredDate { get; set; }
        public static string AppointmentLengthValidationErrorMsg = "Please type a Number between 10 and 120, 0 Decimal Digits for Appointment Length";
        public static string InvalidClinicRequestMessage = "Please select a clinic or service for this request";
        public static string Availability = "AVAILABILITY";
        public static string[] ActiveRequestFilter = new string[] { "SUBMITTED" };
        public static bool RemoveConsultRequest { get; set; }

        /// <summary>
        /// Returns a fresh two-item list on each read, PATIENT with value "2" and PROVIDER with
        /// value "1", so a caller that edits the list cannot change what the next caller sees.
        /// </summary>
        public static IList<NameValue> RequestedByOptions
        {
            get
            {
                return new List<NameValue>() { new NameValue("PATIENT", "2"), new NameValue("PROVIDER", "1") };
            }
        }

        #region Keys Classes

        /// <summary>
        /// Column header texts for the request management grid. Besides ToList, code elsewhere can
        /// reference the constants directly, so the text of each constant must match the header it
        /// names.
        /// </summary>
        public static class RMGridDefaultColumnOrder
        {
            public const string REQUEST = "REQUEST";
            public const string WAIT_TIME = "WAIT TIME";
            public const string COVID_PRIORITY = "COVID PRIORITY";
            public const string PT_NAME = "PATIENT NAME";
            public const string SOCIAL = "SSN";
            public const string CA_PHONE = "CA PHONE";
            public const string CA_LETTER = "CA LETTER";
            public const string CA_TEXT = "CA TEXT";
            public const string CA_EMAIL = "CA EMAIL";
            public const string CA_MESSAGE = "CA MESSAGE";
            public const string MRTC = "MRTC";
            public const string SCVISIT = "SCVISIT";
            public const string TELEPHONE = "TELEPHONE";
            public const string PRIORITY = "PRIORITY";
            public const string CID_PREFERRED_DATE = "PID";
            public const string ENTERED = "ENTERED";
            public const string REQUESTOR = "REQUESTOR";
            public const string REQUESTED_BY = "REQUESTED BY";
            public const string CLINIC_SERVICE = "CLINIC/SERVICE";
            public const string COMMENT = "COMMENT";
            /// <summary>
            /// Gives the default column order, which differs from the declaration order: the CA
            /// columns come alphabetically as EMAIL, LETTER, MESSAGE, PHONE, TEXT. A new list is
            /// built on each call, so callers may reorder it freely.
            /// </summary>
            public static List<string> ToList()
            {
                return new List<string>() { REQUEST, WAIT_TIME, COVID_PRIORITY, PT_NAME, SOCIAL,  CA_EMAIL, CA_LETTER, CA_MESSAGE, CA_PHONE, CA_TEXT, MRTC, SCVISIT, TELEPHONE, PRIORITY, CID_PREFERRED_DATE, ENTERED, REQUESTOR, REQUESTED_BY, CLINIC_SERVICE, COMMENT };
            }
        }

        public static class PatientContactActions
        {
            public static string LeftMessage = "Left Message";
            public static string NoAnswer = "No Answer";
            public static string NumberNoLongerInService = "Number No Longer In Service";
            public static string ContactMade = "Contact Made";
            public static string Letter="Letter";
            public static string ContactAttempt1 = "Call Attempt 1";
            public static string ContactAttempt2 = "Call Attempt 2";
            public static string ContactAttempt3 = "Call Attempt 3";
            public static string LetterSent = "Letter Sent to Patient";
        }

        public static class Mrtc
        {
            public static string FirstBookedDate { get; set; }
        }

        public static class JasperReportFiles
        {
            public static readonly List<string> JasperFiles = new List<string>() { "SDEC_TELDANO.XML", "SDEC_TELDANO_ReportConsole.jar", "SDEC_TELDANO_ReportTemplate.jasper", "SDEC_TELDANO_ReportTemplate.jrxml", "TotalDemandCharts.jrxml", "TotalDemandSupplyCharts.jrxml", "TotalSupplyCharts.jrxml" };
        }

        public static class WaitListQueryTypes
        {
            public static string InitialPull = "InitialPull";
            public static string SelectPatient = "SelectPatient";
            public static string ServerQuery = "ServerQuery";
        }

        /// <summary>
        /// Each string here is a key in ColorCodes.CategoriesList and in the AppointmentCategories
        /// dictionary built from it, so changing a value changes the key that every lookup must
        /// use.
        /// </summary>
        public static class Categories
        {
            /// <summary>
            /// Appointment Category Names
            /// </summary>
            public static string New_Appointment = "NewAppointmentCategory"; // PINK
            public static string WalkIn_Appointment = "WalkInAppointmentCategory"; // LIGHTISH BLUE
            public static string Cancelled_Appointment = "CancelledAppointmentCategory"; // GRAY
            public static string NoShow_Appointment = "NowShowAppointmentCategory"; // RED 
            public static string CheckedIn_Appointment = "CheckedInAppointmentCategory"; // YELLOW
            public static string CheckedOut_Appointment = "CheckedOutAppointmentCategory"; // ORANGE
            public static string Holiday_Event = "HolidayEventCategory"; // Teal
            public static string VariableLength_Event = "VariableLengthEventCategory"; // Sand
            public static string SpecialInstructionsEvent = "SpecialInstructionsCategory"; 
        }

        /// <summary>
        /// Each string here is a key in ColorCodes.SlotCategoriesList and SlotCategories, and
        /// several are also listed in NonMenuedSlotCategories, so a renamed value must be the same
        /// in all three.
        /// </summary>
        public static class SlotCategoryNames
        {
            /// <summary>
            /// Slot Category Names
            /// </summary>
            public static string AllDaySlot = "AllDaySlot"; // LIGHT PURPLISH THINGY
            public static string NonWorkingSlot = "NonWorkingSlot"; // DARK GRAY
            public static string UnavailableSlot = "UnavailableSlot"; // TEAL
            public static string AvailableSlot = "AvailableSlot"; // WHITE
            public static string CancelledAvailabilitySlot = "CancelledAvailabilitySlot"; // CHECKERED
            public static string HolidayUnavailableSlot = "HolidayUnavailableSlot";
            public static string HolidayAvailableSlot = "HolidayAvailableSlot";
            public static string HolidayNotWorkingSlot = "HolidayNotWorkingSlot"; // Dark Gray with restrictions
            public static string HolidayCancelledAvailabilitySlot = "HolidayCancelledAvailabilitySlot";
        }

        /// <summary>
        /// these colors should, normally, only be added to here - never another ColorCodes class
        /// </summary>
        public static class ColorCodes
        {
            public static readonly Brush HatchedBrushFontColor = Brushes.Black;

            /// <summary>
            /// Brushes made with new SolidColorBrush or GetHatchBrush are not frozen. As
            /// DispatcherObjects, they can be used only on the thread that first initializes
            /// ColorCodes. The Brushes.* values are frozen and can be used from any thread.
            /// </summary>
            public static readonly Brush NewAppointmentColor = new SolidColorBrush(Color.FromArgb(255, 181, 138, 165));
            public static readonly Brush WalkInAppointmentColor = new SolidColorBrush(Color.FromArgb(255, 159, 186, 216));
            public static readonly Brush CancelledAppointmentColor = Brushes.Gray;
            public static readonly Brush NoShowColor = new SolidColorBrush(Color.FromArgb(255, 228, 0, 27));
            public static readonly Brush CheckedInColor = Brushes.Yellow;
            public static readonly Brush CheckedOutColor = Brushes.Orange;
            public static readonly Brush HolidayNotWorkingColor = Brushes.DarkCyan;
            public static readonly Brush HolidayAvailableColor = Brushes.White;
            public static readonly Brush HolidayUnavailableColor = new SolidColorBrush(Color.FromArgb(255, 0, 102, 102));
            public static readonly Brush VariableLengthApptColor = Brushes.Khaki;
            public static readonly Brush SpecialInstructionsColor = Brushes.Yellow;

            public static readonly Brush AvailableSlotColor = Brushes.White;
            public static readonly Brush AvailableSlotBorderColor = new SolidColorBrush(Color.FromArgb(255, 43, 43, 43));
            public static readonly Brush UnavailableSlotColor = new SolidColorBrush(Color.FromArgb(255, 0, 102, 102));
            public static readonly Brush NonWorkingSlotColor = new SolidColorBrush(Color.FromArgb(255, 51, 51, 51));
            /// <summary>
            /// UnavailableSlotColor is set before GetHatchBrush reads it because static
            /// initializers run in declaration order. The cast succeeds because that brush is
            /// created as a SolidColorBrush. If GetHatchBrush fails, it logs and returns null,
            /// leaving these two fields null.
            /// </summary>
            public static readonly Brush CancelledAvailabilitySlotColor = GetHatchBrush(UnavailableSlotColor as SolidColorBrush);
            public static readonly Brush HolidayCancelledAvailabilitySlotColor = GetHatchBrush(UnavailableSlotColor as SolidColorBrush);

            public static readonly Brush AllDayEventAreaColor = Brushes.MediumPurple;
            public static readonly Brush AvailableSlotsAreaColor = Brushes.LightBlue;

            public static readonly Brush InactiveClinicBackgroundColor = Brushes.Red;
            public static readonly Brush InactiveClinicForegroundColor = Brushes.White;

            /// <summary>
            /// Dictionary initializers call Add, so a duplicate category key would throw and fail
            /// ColorCodes' whole initialization; each Categories value must stay distinct.
            /// Holiday_Event reuses HolidayNotWorkingColor rather than a brush of its own.
            /// </summary>
            public static readonly Dictionary<string, Brush> CategoriesList = new Dictionary<string, Brush>
            {
                { Keys.Categories.New_Appointment, NewAppointmentColor },
                { Keys.Categories.WalkIn_Appointment, WalkInAppointmentColor },
                { Keys.Categories.Cancelled_Appointment, CancelledAppointmentColor },
                { Keys.Categories.NoShow_Appointment, NoShowColor },
                { Keys.Categories.CheckedIn_Appointment, CheckedInColor },
                { Keys.Categories.CheckedOut_Appointment, CheckedOutColor },
                { Keys.Categories.Holiday_Event, HolidayNotWorkingColor },
                { Keys.Categories.SpecialInstructionsEvent, SpecialInstructionsColor },
                { Keys.Categories.VariableLength_Event, VariableLengthApptColor }
            };

            /// <summary>
            /// HolidayNotWorkingSlot shares NonWorkingSlotColor. The two cancelled-availability
            /// slots use separate hatch brush instances built from the same fill, so they look
            /// alike but are different objects.
            /// </summary>
            public static readonly Dictionary<string, Brush> SlotCategoriesList = new Dictionary<string, Brush>
            {
                { Keys.SlotCategoryNames.AllDaySlot, AllDayEventAreaColor },
                { Keys.SlotCategoryNames.NonWorkingSlot, NonWorkingSlotColor },
                { Keys.SlotCategoryNames.UnavailableSlot, UnavailableSlotColor },
                { Keys.SlotCategoryNames.AvailableSlot, AvailableSlotColor },
                { Keys.SlotCategoryNames.CancelledAvailabilitySlot, CancelledAvailabilitySlotColor },
                { Keys.SlotCategoryNames.HolidayNotWorkingSlot, NonWorkingSlotColor },
                { Keys.SlotCategoryNames.HolidayUnavailableSlot, HolidayUnavailableColor },
                { Keys.SlotCategoryNames.HolidayAvailableSlot, HolidayAvailableColor },
                { Keys.SlotCategoryNames.HolidayCancelledAvailabilitySlot, HolidayCancelledAvailabilitySlotColor }
            };

            /// <summary>
            /// This list keeps track of the Appointment Slots that do not have Categories/Menu Options
            /// </summary>
            public static readonly List<string> NonMenuedSlotCategories = new List<string>() {
                Keys.SlotCategoryNames.AllDaySlot,
                Keys.SlotCategoryNames.NonWorkingSlot,
                Keys.SlotCategoryNames.CancelledAvailabilitySlot,
                Keys.SlotCategoryNames.HolidayNotWorkingSlot,
                Keys.SlotCategoryNames.HolidayCancelledAvailabilitySlot
            };

            /// <summary>
            /// Lazy caches for the two properties below; each is null until its property is first
            /// read.
            /// </summary>
            private static Dictionary<string, Category> _appointmentCategories;
            private static Dictionary<string, Category> _slotCategories;

            /// <summary>
            /// Built once from CategoriesList on first read and then returned as the same instance.
            /// Later changes to CategoriesList are therefore not reflected, while changes made
            /// through the returned dictionary are seen by every caller.
            /// </summary>
            public static Dictionary<string, Category> AppointmentCategories
            {
                get
                {
                    if (_appointmentCategories == null)
                    {
                        _appointmentCategories = new Dictionary<string, Category>();
                        foreach (var currentAppCategory in CategoriesList)
                        {
                            string displayName = string.Empty;
                            // Only the six appointment states get a DisplayName. Holiday,
                            // special-instruction and variable-length categories keep string.Empty
                            // as their display name.
                            if (currentAppCategory.Key == Keys.Categories.New_Appointment) displayName = "New";
                            else if (currentAppCategory.Key == Keys.Categories.WalkIn_Appointment) displayName = "Walk-In";
                            else if (currentAppCategory.Key == Keys.Categories.Cancelled_Appointment) displayName = "Cancelled";
                            else if (currentAppCategory.Key == Keys.Categories.NoShow_Appointment) displayName = "No Show";
                            else if (currentAppCategory.Key == Keys.Categories.CheckedIn_Appointment) displayName = "Checked In";
                            else if (currentAppCategory.Key == Keys.Categories.CheckedOut_Appointment) displayName = "Checked Out";
                            _appointmentCategories.Add(currentAppCategory.Key, new Category(currentAppCategory.Key, currentAppCategory.Value) { DisplayName = displayName });
                        }
                    }
                    return _appointmentCategories;
                }
            }

            /// <summary>
            /// Built on first read from SlotCategoriesList, one Category per slot name with no
            /// DisplayName set, then cached and shared like AppointmentCategories.
            /// </summary>
            public static Dictionary<string,Category> SlotCategories
            {
                get
                {
                    if (_slotCategories == null)
                    {
                        _slotCategories = new Dictionary<string, Category>();
                        foreach (var cat in SlotCategoriesList)
                            _slotCategories.Add(cat.Key, new Category(cat.Key, cat.Value));
                    }
                    return _slotCategories;
                }
            }
            /// <summary>
            /// Convenience overload that wraps the RGB bytes in a new SolidColorBrush and delegates
            /// to the overload below.
            /// </summary>
            private static VisualBrush GetHatchBrush(byte r, byte g, byte b)
            {
                return GetHatchBrush(new SolidColorBrush(Color.FromRgb(r, g, b)));
            }
            /// <summary>
            /// Makes a tiled brush whose tile is a 10 by 10 square of the fill colour crossed by
            /// one black diagonal line. On any exception it logs through TraceLog and returns null
            /// instead of throwing, so callers must allow for a null brush.
            /// </summary>
            private static VisualBrush GetHatchBrush(SolidColorBrush fillBrush)
            {
                try
                {
                    VisualBrush brush = new VisualBrush();
                    // Viewport and Viewbox are both the same absolute 10 by 10 square as the
                    // rectangle below, so one tile maps the canvas one-to-one, and TileMode.Tile
                    // repeats it across the painted area.
                    brush.Viewport = new Rect(0, 0, 10, 10);
                    brush.Viewbox = new Rect(0, 0, 10, 10);
                    brush.ViewportUnits = BrushMappingMode.Absolute;
                    brush.ViewboxUnits = BrushMappingMode.Absolute;
                    brush.TileMode = TileMode.Tile;
                    Canvas canvas = new Canvas();
                    System.Windows.Shapes.Rectangle rectangle = new System.Windows.Shapes.Rectangle() { Fill = fillBrush, Width = 10, Height = 10 };
                    // The path runs from the tile's top-left corner to its bottom-right. Each
                    // tile's line ends where the diagonally adjacent tile's line begins, so the
                    // tiles join into continuous diagonal stripes.
                    System.Windows.Shapes.Path path = new System.Windows.Shapes.Path() { Stroke = new SolidColorBrush(Colors.Black), Data = Geometry.Parse("M 0 0 l 10 10") };
                    canvas.Children.Add(rectangle);
                    canvas.Children.Add(path);
                    brush.Visual = canvas;
                    return brush;
                }
                catch (Exception ex) { TraceLog.LogInfo(ex.Source, ex.GetType().ToString(), ex.Message); return null; }
            }
        }
        
        /// <summary>
        /// these class names, normaly, should likely not be used to differentiate an appointment
        ///     use the ItemAttributes instead ("AppointmentModel"), for each one those can hold the correct 
        ///     appointment category  (SpecialAppointmentClasses.Cancelled, SpecialAppointmentClasses.New, etc.)
        ///     available in the Telerik ItemAttributes collection
        /// </summary>
        public static class AppointmentGroupNames
        {
            public const string Appointment = "Appointment";
            public const string SpecialInstructions = "SpecialInstructions";
        }

        public static class AccessTypes
        {
            /// <summary>
            /// These three are null until assigned at run time; nothing in this class sets them.
            /// </summary>
            public static string Available { get; set; }
            public static string Cancelled { get; set; }
            public static string Unavailable { get; set; }
        }

        public class VaosAppointmentRequestStatus
        {
            public const string Submitted = "Submitted";
            public const string Booked = "Booked";
            public const string NotBooked = "Not Booked";
            public const string Canceled = "Cancelled";
            public const string ScheduledInCommunity = "Scheduled in Community";
            public const string ProviderFound = "Provider Found";
            public const string Resolved = "Resolved";
        }


        /// <summary>
        /// The request type codes. AppointmentRequestTypeCode and
        /// AppointmentRequestTypeFromFirstLetter below convert between these values and
        /// single-letter codes using the same literal strings, so a changed value must also be
        /// changed there.
        /// </summary>
        public class AppointmentRequestTypes
        {
            public const string PtCSch = "PtCSch";
            public const string Ewl = "EWL";
            public const string Consult = "CONSULT";
            public const string Procedure = "PROCEDURE";
            public const string Appt = "APPT";
            public const string Veteran = "VETERAN";
            public const string Mobile = "MOBILE";
            public const string WelcomeToVa = "W2VA";
            public const string ReturnToClinic = "RTC";
            public const string Vvc = "VVC";
            /// <summary>
            /// Lists nine of the ten types; ReturnToClinic is not included. A new list is returned
            /// on each call.
            /// </summary>
            public static List<string> ToList()
            {
                return new List<string>() { PtCSch, Ewl, Consult, Procedure, Appt, Veteran, Mobile, WelcomeToVa, Vvc };
            }

            /// <summary>
            /// Gives the first six types of ToList, without Mobile, WelcomeToVa and Vvc.
            /// </summary>
            public static List<string> ToShortList()
            {
                return new List<string>() { PtCSch, Ewl, Consult, Procedure, Appt, Veteran };
            }

        }

        #region Tables

        public static DataTable SdecResourceData;
        public static IList<string> SdecResourceParms;


        /// <summary>
        /// Client-side caches and loaded tables shared by every caller.
        /// </summary>
        public static class Tables
        {
            /// <summary>
            /// Dictionaries to keep track of when we last loaded a client-side cached data table
            /// </summary>
            public static readonly Dictionary<string, DataTableCache> PatientTableCache = new Dictionary<string, DataTableCache>();
            /// <summary>
            /// The readonly modifier fixes only each dictionary reference. Entries can still be
            /// added and removed, as RemoveStaleDataTableCacheRecords does, and nothing here locks
            /// them.
            /// </summary>
            public static readonly Dictionary<string, DataTableCache> FutureApptsTableCache = new Dictionary<string, DataTableCache>();
            public static readonly Dictionary<string, DataTableCache> LookupTablesCache = new Dictionary<string, DataTableCache>();
            public static readonly Dictionary<string, DataTableCache> ApptTypesCache = new Dictionary<string, DataTableCache>();
            public static readonly Dictionary<string, DataTableCache> HospLocCache = new Dictionary<string, DataTableCache>();
            public static readonly Dictionary<string, DataTableCache> ProvClinCache = new Dictionary<string, DataTableCache>();
            public static readonly Dictionary<DataTableKey, DataTableCache> SdecResources = new Dictionary<DataTableKey, DataTableCache>();
            public static readonly Dictionary<DataTableKey, DataTableCache> SdecClinSet = new Dictionary<DataTableKey, DataTableCache>();
            public static readonly Dictionary<DataTableKey, DataTableCache> ProhibitedClinicCache = new Dictionary<DataTableKey, DataTableCache>();
            public static readonly Dictionary<DataTableKey, DataTableCache> ClinicStopData = new Dictionary<DataTableKey, DataTableCache>();
            public static readonly Dictionary<string, DataTableCache> PatientSensitiveRecordCache = new Dictionary<string, DataTableCache>();
            public static readonly Dictionary<string, DataTableCache> UserPreferencesCache = new Dictionary<string, DataTableCache>();

            public static DataTable ProviderResourceTable { get; set; }
            public static DataTable ClinAllData { get; set; }
            public static DataTable PatientPrefs { get; set; }
            public static DataTable PtCSchApptTypesData { get; set; }
            public static DataTable ResourceGroupListData { get; set; }
            public static DataTable ServiceSpecialtypData { get; set; }

            /// <summary>
            /// Load timestamps start at DateTime.MinValue until code records a real load time.
            /// </summary>
            public static DateTime ClinAllDataLoaded = DateTime.MinValue;
            public static DateTime PatientPrefsLoaded = DateTime.MinValue;
            public static string PatientPrefsIEN = string.Empty;

            public static DateTime PtCSchApptTypesDataLoaded = DateTime.MinValue;
            public static DateTime ResourceGroupListDataLoaded = DateTime.MinValue;
            public static DateTime ServiceSpecialtyDataLoaded = DateTime.MinValue;


            /// <summary>
            /// Drops every entry whose DataTableCache reports IsStale and keeps the rest. The same
            /// dictionary instance is changed in place, so every holder of the cache sees the
            /// removals.
            /// </summary>
            public static void RemoveStaleDataTableCacheRecords(Dictionary<string, DataTableCache> dataCache)
            {
                // The stale entries are copied with ToList before removal. Removing from a
                // Dictionary while enumerating it directly throws InvalidOperationException.
                foreach (var recToRemove in dataCache.Where(kvp => kvp.Value.IsStale).ToList())
                {
                    dataCache.Remove(recToRemove.Key);
                }
            }

            /// <summary>
            /// Same logic for caches keyed by DataTableKey; the separate overload is needed because
            /// Dictionary is invariant in its key type.
            /// </summary>
            public static void RemoveStaleDataTableCacheRecords(Dictionary<DataTableKey, DataTableCache> dataCache)
            {
                foreach (var recToRemove in dataCache.Where(kvp => kvp.Value.IsStale).ToList())
                {
                    dataCache.Remove(recToRemove.Key);
                }
            }
        }

        #endregion

        #region Wait List Tables

        public static class AppointmentRequestWaitListTables
        {
            public static DataTable EwlWaitListTemp { get; set; }
            /// <summary>
            /// EwlWaitList, PtCSchWaitList and AllAppointmentRequests start as empty instances.
            /// EwlWaitListTemp, ConsultWaitList and ApptWaitList stay null until assigned, so
            /// readers of those three must check for null.
            /// </summary>
            public static DataTable EwlWaitList { get; set; } = new DataTable();
            public static DataTable PtCSchWaitList { get; set; } = new DataTable();
            public static DataTable ConsultWaitList { get; set; }
            public static DataTable ApptWaitList { get; set; }
            public static ObservableCollection<AppointmentRequest> AllAppointmentRequests { get; set; } = new ObservableCollection<AppointmentRequest>();
            public static bool AllAppointmentsLoaded { get; set; }
        }

        public static class RequestKeys
        {
            public static string CurrentSelectedDesiredDate { get; set; }
            public static bool IsPendingApptSelected { get; set; }
        }

        public static class BooleanFlags
        {
            private static bool? _refreshWaitList;
            public static bool WaitTimeValueChanged { get; set; }
            public static bool ClearButtonPressed { get; set; }
            /// <summary>
            /// Reads true while no value has been set, or after null is assigned, and otherwise
            /// returns the stored value. The getter therefore never yields null, even though the
            /// type is bool?.
            /// </summary>
            public static bool? RefreshWaitList
            {
                get
                {
                    if (_refreshWaitList == null)
                        return true;
                    else
                        return _refreshWaitList;
                }
                set { _refreshWaitList = value; }
            }
        }

        /// <summary>
        /// Used with Newtonsoft Json, so these property names are not to be changed to something else
        /// </summary>

        public static class RmGridColumns
        {
            /// <summary>
            /// WaitTime is declared first so that it is already set when the readonly fields below
            /// are built from it, because static initializers run in order.
            /// </summary>
            public static string WaitTime = "WAIT TIME";
            public static readonly string WaitTimeNull = string.Empty;
            /// <summary>
            /// These texts are computed once at initialization, so "WAIT TIME All Days" and the
            /// others keep the original prefix even if WaitTime is changed later.
            /// </summary>
            public static readonly string WaitTimeAll = $"{WaitTime} All Days";
            public static readonly string WaitTimeGreaterThanEqualTo90 = $"{WaitTime} >=90 Days";
            public static readonly string WaitTimeBetween30And60 = $"{WaitTime} 30-60 Days";
            public static readonly string WaitTimeBetween60And90 = $"{WaitTime} 60-90 Days";
            public static readonly string WaitTimeLessThan30 = $"{WaitTime} <30 Days";
        }
        public static class RmGridColumnsShort
        {
            /// <summary>
            /// Short forms built the same way, for example "WT &gt;=90" and "WT 30-60"; like the
            /// long forms, they do not follow later changes to WaitTime.
            /// </summary>
            public static string WaitTime = "WT";
            public static readonly string WaitTimeNull = string.Empty;
            public static readonly string WaitTimeAll = $"{WaitTime} All";
            public static readonly string WaitTimeGreaterThanEqualTo90 = $"{WaitTime} >=90";
            public static readonly string WaitTimeBetween30And60 = $"{WaitTime} 30-60";
            public static readonly string WaitTimeBetween60And90 = $"{WaitTime} 60-90";
            public static readonly string WaitTimeLessThan30 = $"{WaitTime} <30";
        }

        public static class RequestManagementKeys
        {
            public static string ServiceSpecialty = "SERVICE/SPECIALITY";
            public static string SpecificClinic = "SPECIFIC CLINIC";
        }

        public static class WaitListDispositions
        {
            public static string TransferredToEwl = "TRANSFERRED TO EWL";
            public static string RemovedDeath = "DEATH";
            public static string RemovedNonVACare = "REMOVED/NON-VA CARE";
            public static string RemovedScheduledAssigned = "REMOVED/SCHEDULED-ASSIGNED";
            public static string RemovedVAContractCare = "REMOVED/VA CONTRACT CARE";
            public static string RemovedNoLongerNecessary = "REMOVED/NO LONGER NECESSARY";
            public static string EnteredInError = "ENTERED IN ERROR";
            public static string MRTCParentClosed = "MRTC PARENT CLOSED";

            /// <summary>
            /// Accepts six of the eight dispositions and rejects TRANSFERRED TO EWL and MRTC PARENT
            /// CLOSED. dispositionText must be non-null, because ToUpper is called on it.
            /// </summary>
            public static bool IsValidMRTCDisposition(string dispositionText)
            {
                // Uppercasing uses the current culture and makes the test case-insensitive:
                // "entered in error" becomes "ENTERED IN ERROR" and returns true.
                var  surrogateDispText = dispositionText.ToUpper();
                return surrogateDispText == EnteredInError || surrogateDispText == RemovedNoLongerNecessary
                || surrogateDispText == RemovedNonVACare || surrogateDispText == RemovedDeath
                || surrogateDispText == RemovedVAContractCare || surrogateDispText == RemovedScheduledAssigned;

            }
        }

        #endregion

        #region RPC

        public static class PatientPromptRpcs
        {
            public static string SensitiveRecord = "DG SENSITIVE RECORD ACCESS";
            public static string SensitiveBulletin = "DG SENSITIVE RECORD BULLETIN";
            public static string SimilarRecord = "DG CHK BS5 XREF ARRAY";
            public static string HasFlag = "ORPRF HASFLG";
            public static string GetFlag = "ORPRF GETFLG";
            public static string DiedOn = "ORWPT DIEDON";
            public static string DiedOnInfo = "ORWPT ID INFO";
            public static string SetCurrentPatient = "ORWPT SHARE";
        }

        public static class DeferredRpcCalls
        {
            public static string DeferredRpc = "XWB DEFERRED RPC";
            public static string DeferredRpcStatus = "XWB DEFERRED STATUS";
            public static string DeferredRpcGetData = "XWB DEFERRED GETDATA";
            public static string DeferredRpcClearData = "XWB DEFERRED CLEAR";
        }

        public static class RpcCalls
        {
            public static string GetAppointmentType = "SDECAPP GETYPE";
            public static string SdecCapGet = "SDECCAP GET";
            public static string SdecCapSet = "SDECCAP SET";
            public static string SdecCapCan = "SDECCAP CAN";
            public static string RemoveClnicGroup = "SDEC DELRGI";

            public static string AvailabilityEverDefined = "SDEC NOAVAIL";
            public static string AppointmentSlotsAvailable = "SDEC APPSLOTS";

            // checks all clinic slots with the times of any appointments scheduled for patient (here), then returns clinic slots found conflicting with appointments
            public static string ConflictingApptsForClinic = "SDEC APBLKOV";
            public static string GetProviders = "SDEC NEWPERS";
            public static string HospitalLocations = "SDEC HOSPLOC";
            public static string ProviderByClinics = "SDEC CLINPROV";
            public static string ClinicByProvider = "SDEC PROVCLIN";

            public static string AppointmentTypes = "SDEC APPTYPES";


            public static string AppAdd = "SDEC APPADD";
            public static string WlOpen = "SDEC WLOPEN"; // Open the Wait List Request
            public static string ArOpen = "SDEC AROPEN"; // Open the Request
            public static string ServerQuery = "SDECRMG RMG";

            public static string UpdateDesiredDates = "SDEC ARMRTSET";
            public static string CheckAppointmentCountForMrtcRequest = "SDEC ARMRTGET"; // Get number of appointments booked for MRTC Requests
            public static string GetResourceUsers = "SDEC RESUSER";
            public static string UnLockAppointmentRequest = "SDECLK UNLOCK"; // Unlock SDEC REQUEST
            public static string LockAppointmentRequest = "SDECLK LOCK"; // Lock SDEC REQUEST


            public static string UpdatePrivilegedUsers = "SDECLOC UPDPRIV";
            public static string ProhibitedUsers = "SDECLOC PRIVLOC";


            public static string InitialWaitListPullRpc = "SDECIDX GETREC";
            public static string InitialWaitListPullTotalCount = "SDECIDX RECCNT";

            public static string SdecResource = "SDEC RESOURCE";
            public static string SdecResourceEnhanced = "SDEC RESCE";
            public static string ClinSet = "SDEC CLINSET";

            public static string GetRaces = "SDEC RACEGET";
            public static string GetStates = "ROR LIST STATES";
            public static string GetCountries = "SDEC CGET";
            public static string CollectionMethod = "SDEC ETHCMGET";
            public static string GetPatientRegA = "SDEC GETREGA";
            public static string GetEthnicities = "SDEC ETHGET";
            public static string PatientLookUpRs = "SDEC PTLOOKRS";
            public static string AssociatedClinicsForSvcSpecialty = "SDEC PCSGET";
            public static string PatientSet = "SDEC PTSET";

            public static string PtCSchProviders = "SDEC RECPRGET";
            public static string PtCSchSet = "SDEC RECSET";
            public static string PtCSchApptTypes = "SDEC RECAPGET";
            public static string GetFutureAppointments = "SDEC FAPPTGET";

            public static string AppointmentRequestSet = "SDEC ARSET";
            public static string WaitListSet = "SDEC WLSET";
            public static string WaitListGet = "SDEC WLGET";

            public static string GetConsultAppointmentRequests = "SDEC REQGET";
            public static string GetPtCSchAppointments = "SDEC RECGET";
            public static string GetAppointmentRequestFileRequests = "SDEC ARGET";
            public static string GetAppointmentRequestVAOSRequest = "SDECAR1 ARGUID";

            public static string WaitListTable = "WaitList";
            public static string CompiledAuditReportRpc = "SDEC SUMMGET2";
            public static string ClinicStop = "SDEC PCSTGET";
            public static string ServiceStop = "SDEC PCST2GET";
            public static string ClinicReportRpc = "SDEC REP1GET";
            public static string AppSDGet = "SDEC APPSDGET";
            public static string ClinicListByStopCode = "SDEC01 CLINICS";

            public static string GetPatientDisabilities = "SDECDIS DISABIL";
            public static string GetRequestId = "SDECAR ARAPPT";
            public static string SetMRTCChildLinks = "SDECAR ARMULT";
            public static string MrtcNumApptsBooked = "SDECAR ARMRTC";
            public static string MartialStatusList = "SDECDEM MARITAL";
            public static string ReligionList = "SDECDEM RELIGION";
            public static string GetLinkedCityState = "SDECDEM ZIPLINK";
            public static string UserPreferencesSet = "SDECRMGP PUTRMGUP";
            public static string UserPreferencesGet = "SDECRMGP GETRMGUP";
            public static string ConsultUrgency = "SDECRMG2 URGENCY";
            public static string PrinterGetFont = "SDECU4 GETFONT";
            public static string PrinterSetFont = "SDECU4 SETFONT";
            public static string CCOWGetToken = "XUS GET CCOW TOKEN";
            public static string CCOWVaultParam = "XUS CCOW VAULT PARAM";
            public static string GetVariableValue = "XWB GET VARIABLE VALUE";
            public static string VVCAppointment = "SDEC VVC_APPT";

            public static string ConsultDetail = "ORQQCN DETAIL";

            public static class SpecialNeedsRpcs
            {
                public static string SpecialNeedsPreferencesGet = "SDEC PREFGET";
                public static string SpecialNeedsPreferencesGetValid = "SDEC PREFGETV";
                public static string SpecialNeedsPreferencesSet = "SDEC PREFSET";
            }

            public static class RpcValues
            {
                public static string ServiceConnectedLessThan50Percent = "SC LESS THAN 50%";
                public static string ServiceConnected50PercentOrGreater = "SERVICE CONNECTED 50% to 100%";
                public static bool ServiceConnectedVisible = true;
            }
        }

        #endregion

        #endregion

        #region Methods

        public static class Methods
        {
            /// <summary>
            /// Character sets for phone entry. Only the non-mobile set admits +, x and X, and
            /// StandardPhoneFormat likewise separates an extension only for non-mobile numbers.
            /// </summary>
            public const string VALID_PHONE_INPUT = "0123456789 +-xX()";
            public const string VALID_MOBILE_PHONE_INPUT = "1234567890 -()";

            /// <summary>
            /// A mutable static, but DateFormats copies its value during initialization, so a later
            /// change here does not change the formats TryParseDateTime tries.
            /// </summary>
            public static string ISO8601DateFormat = "yyyy-MM-ddTHH:mm:ssK";

            /// <summary>
            /// Declared after ISO8601DateFormat so that the field already holds its format when
            /// this array is built; in the other order the array's first element would be null.
            /// TryParseDateTime tries these patterns only after a plain en-US parse fails.
            /// </summary>
            private static readonly string[] DateFormats = {
                ISO8601DateFormat,
                "MMM dd, yyyy@HH:mm:ss", "MMM dd,yyyy@HH:mm:ss",
                "MMM dd, yyyy@HH:mm", "MMM dd,yyyy@HH:mm",
                "MMM dd, yyyy", "MMM dd,yyyy",
                "dd-MMM-yyyy", "dd-MMM-yy"
            };

            /// <summary>
            /// Reads the first seven characters as a century digit, two year digits, two month
            /// digits and two day digits. The century digit plus 17 gives the first two digits of
            /// the year. Any characters after the seventh, such as a time fraction, are ignored.
            /// Input shorter than seven characters, or with a non-digit first character, throws.
            /// </summary>
            public static DateTime ConvertFileManDateToDateTime(string fileManFormat)
            {
                int  centuryCode = Convert.ToInt32(fileManFormat.Substring(0, 1));
                //add century code (shifted from 2000s)
                string  centuryPart = (17 + centuryCode).ToString();
                // Tracing "3240115": the century digit 3 gives "20", the month is "01", the day is
                // "15" and the year digits are "24", so the text built here is "01/15/2024".
                string  MmDdYyyy = fileManFormat.Substring(3, 2) + "/" + fileManFormat.Substring(5, 2) + "/" + (centuryPart) + fileManFormat.Substring(1, 2);
                // Convert.ToDateTime parses with the current culture, so the month-first text
                // above is read as intended only where the culture orders month before day.
                DateTime formattedMmDdYyyyDate = Convert.ToDateTime(MmDdYyyy);

                return formattedMmDdYyyyDate;
            }
            /// <summary>
            /// Used to convert the Last Work, Last Appt, Next Available Dates
            /// </summary>
            /// <param name="externalDateTimeFormat">eg. "MMM dd, yyyy@HH:mm:ss"</param>

            public static DateTime ConvertFileManExternalTimeFormatToDateTime(string externalDateTimeFormat)
            {
                
                // Expects an uppercase three-letter month, a day, a comma, a four-digit year and
                // an optional "@" time. For example, "JAN 05,2024@14:30" becomes 5 January 2024 at
                // 14:30.
                string fmDate = externalDateTimeFormat;
                // A comma with no following space gets one added, so "JAN 05,2024" and "JAN 05,
                // 2024" both split on spaces into month, day and year parts.
                if (fmDate.Contains(","))
                    if (!fmDate.Contains(", "))
                        fmDate = fmDate.Replace(",", ", ");

                string[] docArr = { "@" };
                string[] theDateAndTimeSplit = fmDate.Split(docArr, StringSplitOptions.None);
                string[] datePart = theDateAndTimeSplit[0].Split(' ');
                string month = "";
                // Only uppercase English abbreviations match. Any other first token, such as
                // "Jan", returns DateTime.MinValue at once instead of throwing, so callers can
                // test for MinValue.
                switch (datePart[0])
                {
                    case "JAN": month += "1"; break;
                    case "FEB": month += "2"; break;
                    case "MAR": month = "3"; break;
                    case "APR": month = "4"; break;
                    case "MAY": month = "5"; break;
                    case "JUN": month = "6"; break;
                    case "JUL": month = "7"; break;
                    case "AUG": month = "8"; break;
                    case "SEP": month = "9"; break;
                    case "OCT": month = "10"; break;
                    case "NOV": month = "11"; break;
                    case "DEC": month = "12"; break;
                    default: return DateTime.MinValue;
                }

                // The trailing comma is stripped from the day, turning "05," into "05". Index 2
                // then holds the year, so input with fewer than three space-separated parts throws
                // IndexOutOfRangeException.
                var day = datePart[1].Replace(",", "");
                var datapart = datePart[2];
                var fmEwlDate = datapart + "-" + month + "-" + day + (theDateAndTimeSplit.Length > 1 ? " " + theDateAndTimeSplit[1] : "");
                // The single-letter month and day patterns accept one or two digits, so "2024-1-05
                // 14:30" parses. Text matching none of the three patterns throws FormatException
                // rather than returning MinValue.
                DateTime fmConvertedDate = DateTime.ParseExact(fmEwlDate, new[] { "yyyy-M-d HH:mm:ss", "yyyy-M-d HH:mm", "yyyy-M-d" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
                return fmConvertedDate;
            }


            /// <summary>
            /// Compares against literal strings equal to AppointmentRequestTypes.Appt, Veteran,
            /// WelcomeToVa and ReturnToClinic; the comparison is case-sensitive.
            /// </summary>
            public static bool IsApptOrVet(string requestType)
            {
                return (requestType == "APPT" || requestType == "VETERAN" || requestType == "W2VA" || requestType == "RTC");
            }

            /// <summary>
            /// Tries a general en-US parse first and then the exact patterns in DateFormats. Both
            /// read the text as local time. It returns false, with dt left as the default DateTime,
            /// only when both attempts fail.
            /// </summary>
            public static bool TryParseDateTime(string strDate, out DateTime dt)
            {
                // A null string is rejected with ArgumentNullException instead of returning false,
                // so callers must pass text.
                if (strDate == null) throw new ArgumentNullException("strDate");

                var dtfi = new System.Globalization.CultureInfo("en-us");
                var dateStyle = System.Globalization.DateTimeStyles.AssumeLocal;

                // The general parse handles most common layouts. Shapes such as "JAN 05,
                // 2024@14:30" fail here because of the "@" and fall through to ParseExact.
                if (DateTime.TryParse(strDate, dtfi, dateStyle, out dt))
                    return true;

                try
                {
                    dt = DateTime.ParseExact(strDate, DateFormats, dtfi, dateStyle);
                    return true;
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// Parses obj.ToString() with the current culture. It returns false for null, for text
            /// that does not parse, and for a result equal to DateTime.MinValue or
            /// DateTime.MaxValue.
            /// </summary>
            public static bool IsDate(object obj)
            {
                if (obj == null) return false;
                string strDate = obj.ToString();
                try
                {
                    System.DateTime dt = DateTime.Parse(strDate);

                    if (dt != DateTime.MinValue && dt != DateTime.MaxValue)
                        return true;

                    return false;
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// Uses float.TryParse with the current culture, so "1,5" and "1.5" may be judged
            /// differently depending on the machine's settings; null and empty text return false.
            /// </summary>
            public static bool IsNumeric(string s)
            {
                float output;
                return float.TryParse(s, out output);
            }

            /// <summary>
            /// Punctuation, space, backspace and shift keys that should also start a lookup,
            /// alongside the letter and digit ranges tested below.
            /// </summary>
            private static readonly Key[] SpecialKeys = { Key.Back, Key.Decimal, Key.Divide, Key.LeftShift, Key.RightShift, Key.Multiply, Key.Oem102, Key.Oem6, Key.OemComma, Key.OemMinus, Key.Oem4, Key.OemPeriod, Key.Oem5, Key.OemPlus, Key.Oem2, Key.Oem7, Key.Oem1, Key.Oem3, Key.Space, Key.Subtract };

            /// <summary>
            /// The WPF Key enum keeps A to Z, D0 to D9 and NumPad0 to NumPad9 in contiguous runs,
            /// so each range check covers exactly those keys. Any other key, such as an arrow or
            /// Tab, returns false unless it is in SpecialKeys.
            /// </summary>
            public static bool ComboBoxStartDataLookupKey(Key key)
            {
                return (key >= Key.A && key <= Key.Z)
                    || (key >= Key.D0 && key <= Key.D9)
                    || (key >= Key.NumPad0 && key <= Key.NumPad9)
                    || SpecialKeys.Contains<Key>(key);
            }
            /// <summary>
            /// Rounds up to the next multiple of span counted from DateTime's zero tick. With a
            /// 15-minute span, 10:07 becomes 10:15 and 10:15 stays 10:15. The result's Kind is
            /// Unspecified. span must be positive, because a zero span divides by zero.
            /// </summary>
            public static DateTime DateTime_Ceiling(DateTime date, TimeSpan span)
            {
                // Adding span.Ticks - 1 before the integer division rounds any remainder up, while
                // an exact multiple stays where it is.
                long ticks = (date.Ticks + span.Ticks - 1) / span.Ticks;
                return new DateTime(ticks * span.Ticks);
            }

            /// <summary>
            /// Rounds down by integer division, so with a 15-minute span 10:07 becomes 10:00. The
            /// Kind is again Unspecified, and span must be positive.
            /// </summary>
            public static DateTime DateTime_Floor(DateTime date, TimeSpan span)
            {
                long ticks = (date.Ticks / span.Ticks);
                return new DateTime(ticks * span.Ticks);
            }

            /// <summary>
            /// Used by Scheduling Grid to check overlapping time slots
            /// </summary>
            /// <param name="date"></param>
            /// <param name="span"></param>
            /// <param name="upOnMidpoint"></param>
            public static DateTime DateTime_Round(DateTime date, TimeSpan span, bool upOnMidpoint = true)
            {
                // Adds half a span before dividing, plus or minus one tick to settle an exact
                // midpoint. With a 15-minute span, 10:07:30 rounds to 10:15 when upOnMidpoint is
                // true and to 10:00 when it is false. A time just off the midpoint rounds to the
                // nearer multiple either way.
                long ticks = (date.Ticks + span.Ticks / 2 + (upOnMidpoint ? 1 : -1)) / span.Ticks;
                return new DateTime(ticks * span.Ticks);
            }
            /// <summary>
            /// Treats each range as open at both ends. Back-to-back ranges such as 9:00 to 9:30 and
            /// 9:30 to 10:00 return false. Ranges sharing the same start or the same end return
            /// true, as do ranges where either has an endpoint strictly inside the other.
            /// </summary>
            public static bool TimesOverlap(DateTime dStart1, DateTime dEnd1, DateTime dStart2, DateTime dEnd2)
            {
                // The last clause reports an overlap whenever the second range starts exactly one
                // minute after the first's start, whatever the ends. It is the only clause with no
                // mirrored form, so swapping the two ranges can change the result.
                bool overlaps = (
                    (((dStart2 > dStart1) && (dStart2 < dEnd1)) || ((dEnd2 > dStart1) && (dEnd2 < dEnd1)) ||
                    ((dStart1 > dStart2) && (dStart1 < dEnd2)) || ((dEnd1 > dStart2) && (dEnd1 < dEnd2)) ||
                    (dEnd2 == dEnd1) || (dStart2 == dStart1))
                    ||
                    (dStart2 == dStart1.AddMinutes(1))
                    );

                return overlaps;
            }

            /// <summary>
            /// Returns one-letter day codes in which Thursday is "H" and Sunday is "U". A value
            /// outside the seven named days, such as a cast integer, returns an empty string.
            /// </summary>
            public static string DayOfWeekCode(DayOfWeek source)
            {
                switch (source)
                {
                    case DayOfWeek.Monday: return "M";
                    case DayOfWeek.Tuesday: return "T";
                    case DayOfWeek.Wednesday: return "W";
                    case DayOfWeek.Thursday: return "H";
                    case DayOfWeek.Friday: return "F";
                    case DayOfWeek.Saturday: return "S";
                    case DayOfWeek.Sunday: return "U";
                    default: return string.Empty;
                }
            }

            /// <summary>
            /// Boolean.TryParse handles "true" and "false" in any letter case first. Otherwise "1",
            /// "Y", "YES", "T" and "TRUE" in any case give true and everything else gives false.
            /// source must be non-null, because ToUpper is called on it.
            /// </summary>
            public static bool StrToBool(string source)
            {
                bool ret;
                if (Boolean.TryParse(source, out ret)) return ret;
                else return source == "1" || source.ToUpper() == "Y" || source.ToUpper() == "YES" || source.ToUpper() == "T" || source.ToUpper() == "TRUE";
            }



            /// <summary>
            /// Formats the phone number passed
            /// </summary>
            /// <param name="source"></param>
            /// <param name="isMobilePhone"></param>

            public static string StandardPhoneFormat(string source, bool isMobilePhone = false)
            {
                // Splits off an extension, keeps only the digits, and formats by digit count. 11
                // to 13 digits give "+" and the digits. 10 give "(555) 123-4567", 7 give
                // "123-4567", and 4 or fewer stay as they are, each followed by " X" and the
                // extension digits when present. Counts of 5, 6, 8 or 9 return the source
                // unchanged.
                if (string.IsNullOrEmpty(source))
                    return string.Empty;

                // Separate extension from other phone numbers.
                string phone = source,
                       ext = string.Empty;

                // Mobile numbers skip extension splitting entirely, so any letters in them are
                // simply dropped by the digit filter below.
                if (!isMobilePhone)
                {
                    // The longer markers come first so that " ext" is found before " e" or "x"
                    // could match inside it. Both the lowercase and uppercase form of each marker
                    // are tried, and the first one found wins.
                    IList<string> possibleExtensions = new List<string>() { " extension", " ext", " ex", " e", " x", "extension", "ext", "ex", "e", "x" };
                    foreach (string e in possibleExtensions)
                    {
                        if (source.Contains(e))
                        {
                            // Each occurrence of the marker becomes "^" and the text is split
                            // there. Tracing "555-123-4567 ext 89": the marker " ext" gives phone
                            // "555-123-4567" and ext " 89", which format as "(555) 123-4567 X89".
                            string[] splitExt = source.Replace(e, "^").Split('^');
                            phone = splitExt[0];
                            ext = splitExt[1];

                            break;
                        }
                        else if (source.Contains(e.ToUpper()))
                        {
                            string[] splitExt = source.Replace(e.ToUpper(), "^").Split('^');
                            phone = splitExt[0];
                            ext = splitExt[1];

                            break;
                        }
                    }
                }

                // Remove spaces and dashes from phone number.
                string justNumemPhone = new string(phone.Trim().Where(x => Char.IsDigit(x)).ToArray()),
                       justNumemExt = new string(ext.Trim().Where(x => Char.IsDigit(x)).ToArray());

                // If phone number is empty, return empty string; there's nothing to parse...
                if (string.IsNullOrEmpty(justNumemPhone) && string.IsNullOrEmpty(justNumemExt))
                    return string.Empty;

                // The extension is prefixed with a space and "X" once here, so each branch below
                // can append it without adding its own separator.
                if (!string.IsNullOrEmpty(justNumemExt))
                    justNumemExt = ' ' + "X" + justNumemExt;

                // USA (11 digit) international (+XX XXXX...) number with X...
                if (justNumemPhone.Length > 13)
                {
                    // A mobile number with more than 13 digits is returned as "+" followed by the
                    // raw source text, with no digit filtering.
                    if (isMobilePhone)
                        return '+' + source;

                    // The first 13 digits form the leading block. The remaining digits are taken
                    // by removing that block from the digit string and are appended after " x"
                    // below.
                    string countryCode = justNumemPhone.Substring(0, 13),
                           nextNumberBlock = justNumemPhone.Replace(countryCode, "");

                    // In this branch, any extension separated earlier is not appended; only the
                    // digits beyond the thirteenth follow " x".
                    return new StringBuilder(16 + nextNumberBlock.Length)
                        .Append('+')
                        .Append(countryCode)
                        .Append((" x" + nextNumberBlock))
                        .ToString();
                }

                // USA (11 digit) international (+ X XXXX...) number.
                else if (justNumemPhone.Length > 10)
                    return new StringBuilder(justNumemPhone.Length + 1 + justNumemExt.Length)
                        .Append('+')
                        .Append(justNumemPhone)
                        .Append(justNumemExt)
                        .ToString();

                // Full (10 digit) phone number with area code.
                else if (justNumemPhone.Length == 10)
                    return new StringBuilder(14 + justNumemExt.Length)
                        .Append('(')
                        .Append(justNumemPhone.Substring(0, 3))
                        .Append(") ")
                        .Append(justNumemPhone.Substring(3, 3))
                        .Append('-')
                        .Append(justNumemPhone.Substring(6))
                        .Append(justNumemExt)
                        .ToString();

                // Shortened (7 digit) phone numbers that don't include a 3 digit area code.
                else if (justNumemPhone.Length == 7)
                    return new StringBuilder(8 + justNumemExt.Length)
                        .Append(justNumemPhone.Substring(0, 3))
                        .Append('-')
                        .Append(justNumemPhone.Substring(3))
                        .Append(justNumemExt)
                        .ToString();

                // Short (up to 4 digit) numbers...
                else if (justNumemPhone.Length <= 4)
                    return new StringBuilder(justNumemPhone.Length + justNumemExt.Length)
                            .Append(justNumemPhone)
                            .Append(justNumemExt)
                            .ToString();

                // No additional formatting available.
                else if (string.IsNullOrEmpty(justNumemPhone) && !string.IsNullOrEmpty(justNumemExt))
                    return justNumemExt;
                else
                    return source;
            }


            /// <summary>
            /// Splits the given input string into chunks of specified size.
            /// </summary>
            /// <param name="s">Input string</param>
            /// <param name="length">Size of each chunk</param>
            public static IEnumerable<string> SplitByLength(string s, int length)
            {
                // Returns chunks lazily as an iterator, so argument errors, such as a null string,
                // surface only when the result is enumerated. Tracing "abcdefg" with length 3
                // gives "abc", "def", "g".
                for (int i = 0; i < s.Length; i += length)
                {
                    // The final chunk may be shorter than length. Taking the remainder here avoids
                    // an ArgumentOutOfRangeException from Substring(i, length) on the last piece.
                    if (i + length > s.Length)
                    {
                        yield return s.Substring(i);
                    }
                    else
                    {
                        yield return s.Substring(i, length);
                    }
                }
            }
        }

        #endregion

        #region Alert Methods

        /// <summary>
        /// Returns the working area, which excludes taskbars, of the monitor holding most of
        /// MainWindow, using Windows Forms Screen through the window's handle. MainWindow must
        /// already be set.
        /// </summary>
        public static Rect CurrentScreenDimensions()
        {
            WindowsFormsScreen screen = WindowsFormsScreen.FromHandle(new WindowInteropHelper(MainWindow).Handle);
            DrawingRectangle workingArea = screen.WorkingArea;
            // System.Drawing's Right and Bottom equal Left plus Width and Top plus Height. Adding
            // 1 therefore gives a size one pixel larger than the working area: a 1920-wide area
            // yields a width of 1921.
            return new Rect(workingArea.Left, workingArea.Top, workingArea.Right - workingArea.Left + 1, workingArea.Bottom - workingArea.Top + 1);
        }

        /// <summary>
        /// Shows an OK box through ShowMessage. An empty caption is replaced there by the default
        /// error caption, even when the icon is Information.
        /// </summary>
        public static void AlertUser(object owner, string message, string caption = "", MessageBoxImage icon = MessageBoxImage.Information)
        {
            ShowMessage(owner, message, caption, MessageBoxButton.OK, icon);
        }

        /// <summary>
        /// Shows the exception and each inner exception in turn, each deeper message on a new line
        /// indented one tab further. An outer "A" with inner "B" gives "A", then a tab, "Inner
        /// Exception: B".
        /// </summary>
        public static void AlertUserError(object owner, Exception ex, string caption = "")
        {
            var msg = new StringBuilder();

            // The loop steps through InnerException until it reaches null, so a null ex produces
            // an empty message box rather than an exception.
            for (var level = 0; ex != null; ex = ex.InnerException, level++)
            {
                msg.Append((level == 0 ? string.Empty : "\n" + new string('\t', level) + "Inner Exception: ") + ex.Message);
            }

            ShowMessage(owner, msg.ToString(), caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Returns true only for Yes, or for OK, depending on useYesNo; closing the box or choosing
        /// No or Cancel returns false. The default button is Yes or OK.
        /// </summary>
        public static bool ConfirmUser(DependencyObject owner, string message, string caption = "", bool useYesNo = false, MessageBoxImage image = MessageBoxImage.Question)
        {
            // A null owner falls back to MainWindow, which then must be set, since
            // Window.GetWindow throws on a null argument.
            var dObj = owner == null ? MainWindow : owner;
            // Window.GetWindow finds the window hosting owner. GetWindowOwner swaps in MainWindow
            // when that window is missing or hidden, so the box is not parented to an invisible
            // window.
            if (useYesNo)
                return MessageBox.Show(GetWindowOwner(Window.GetWindow(dObj)), message, caption, MessageBoxButton.YesNo, image, MessageBoxResult.Yes) == MessageBoxResult.Yes;

            return MessageBox.Show(GetWindowOwner(Window.GetWindow(dObj)), message, caption, MessageBoxButton.OKCancel, image, MessageBoxResult.OK) == MessageBoxResult.OK;
        }

        public static void WarnUser(object owner, string message, string caption = "")
        {
            ShowMessage(owner, message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Opens an InputBox through CLaunchWindow and writes back the entered text only when
        /// DialogResult is true; otherwise answer keeps the caller's value. A height or width of 0
        /// selects 150 or 400.
        /// </summary>
        public static bool PromptUser(string title, string question, ref string answer, int height = 0, int width = 0, int maxLength = 250, string name = "")
        {
            InputBox box = new InputBox(question, answer, maxLength);
            CLaunchWindow.LaunchWindow(box, title, height == 0 ? 150 : height, width == 0 ? 400 : width, name, false, true);

            var result = box.DialogResult;

            if (result)
                answer = box.Answer;

            return result;
        }
        /// <summary>
        /// Uses the given window only when it exists and is visible; otherwise it returns
        /// MainWindow, which may itself be null if it was never set.
        /// </summary>
        public static Window GetWindowOwner(Window window)
        {

            return window != null && window.IsVisible ? window : MainWindow;
        }
        /// <summary>
        /// Resolves the owner in three ways. A Window owner is used as is, even if hidden. Any
        /// other DependencyObject is traced to its hosting window, with MainWindow as the fallback.
        /// An owner that is not a DependencyObject, or is null, uses MainWindow directly.
        /// </summary>
        private static void ShowMessage(object owner, string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            var ownerWindow = MainWindow;
            if (owner != null && owner is DependencyObject)
            {
                if ((DependencyObject)owner is Window)
                    ownerWindow = (Window)(DependencyObject)owner;
                else
                    ownerWindow = GetWindowOwner(Window.GetWindow((DependencyObject)owner));
            }
            // An empty or null caption becomes the default error caption for every box shown this
            // way, whatever icon is used.
            if (string.IsNullOrEmpty(caption)) caption = "TELDANO Scheduling Error";

            MessageBox.Show(ownerWindow, message, caption, button, image);
        }

        /// <summary>
        /// msg must be non-null. When it contains "^", only the text before the first caret is
        /// shown, so "Request is locked^123" displays "Request is locked".
        /// </summary>
        public static void DisplayUnableToLockMessage(string requestType, string msg)
        {
            if (msg.Contains("^"))
            {
                var arrayPart = msg.Split('^');
                msg = arrayPart[0];
            }
            var txt = "The selected " + requestType + " request cannot be accessed.\n" + msg;
            AlertUser(null, txt, requestType + " Request Lock Failure", MessageBoxImage.Information);
        }

        /// <summary>
        /// An empty or null msg produces just the one-line failure text, with no trailing blank
        /// line.
        /// </summary>
        public static void DisplayFailToUnlockRecordMessage(string requestType, string msg)
        {
            var txt = "The selected " + requestType + " request record failed to Unlock." + (string.IsNullOrEmpty(msg) ? string.Empty : ("\n" + msg));
            AlertUser(null, txt, requestType + " Unlock Failure", MessageBoxImage.Information);
        }

        #endregion

        #region Distance

        /// <summary>
        /// Returns the great-circle distance between two latitude and longitude points given in
        /// degrees. It uses the spherical law of cosines to find the central angle.
        /// </summary>
        public static double distance(double lat1, double lon1, double lat2, double lon2, char unit)
        {
            double theta = lon1 - lon2;
            // This is the cosine of the central angle between the two points. Acos turns it into
            // an angle in radians, which is then converted to degrees.
            double dist = Math.Sin(deg2rad(lat1)) * Math.Sin(deg2rad(lat2)) + Math.Cos(deg2rad(lat1)) * Math.Cos(deg2rad(lat2)) * Math.Cos(deg2rad(theta));
            dist = Math.Acos(dist);
            dist = rad2deg(dist);
            // Each degree of arc is 60 nautical miles, and 1.1515 converts those to statute miles,
            // so the result is in miles. For example, a 1-degree angle gives about 69.09 miles.
            dist = dist * 60 * 1.1515;
            // 'K' converts miles to kilometres and 'N' to nautical miles. Any other unit character
            // leaves the result in statute miles.
            if (unit == 'K')
            {
                dist *= 1.609344;
            }
            else if (unit == 'N')
            {
                dist *= 0.8684;
            }
            return (dist);
        }

        /*::	This function converts decimal degrees to radians						:*/
        /*:::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::*/
        private static double deg2rad(double deg) { return (deg * Math.PI / 180.0); }
        /*::	This function converts radians to decimal degrees						:*/
        /*:::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::*/
        private static double rad2deg(double rad) { return (rad / Math.PI * 180.0); }

        #endregion

        #region Render Mode For Control Methods

        public static void BlockingMethod(double seconds)
        {
        }

        /// <summary>
        /// Sets the render mode of the given HwndSource
        /// </summary>
        /// <param name="source">The HwndSource to set the render mode of</param>
        private static void SetRenderingMode(HwndSource source)
        {
            // A null source, such as a control or window not yet attached to a presentation
            // source, makes the call a no-op. It must run after the window's HwndSource exists for
            // the setting to apply.
            if (source != null)
            {
                HwndTarget hwndTarget = source.CompositionTarget;

                // Forces WPF to draw this window's content in software instead of on the GPU. The
                // setting applies to the whole HwndSource, so every control in the same window is
                // affected.
                hwndTarget.RenderMode = RenderMode.SoftwareOnly;
            }
        }

        /// <summary>
        /// Sets the render mode of the given UserControl
        /// </summary>
        /// <param name="control">The UserControl to set the render mode of</param>
        public static void SetRenderingMode(UserControl control)
        {
            // PresentationSource.FromVisual returns null for a control not yet connected to a
            // window, so calling this before the control is loaded does nothing.
            Keys.SetRenderingMode(PresentationSource.FromVisual(control) as HwndSource);
        }

        /// <summary>
        /// Sets the render mode of the given Window
        /// </summary>
        /// <param name="window">The Window to set the render mode of</param>
        public static void SetRenderingMode(Window window)
        {
            // Like the UserControl overload, this has no effect until the window has an
            // HwndSource, which normally exists once the window has been shown.
            Keys.SetRenderingMode(PresentationSource.FromVisual(window) as HwndSource);
        }
        #endregion

        /// <summary>
        /// Maps a single-letter code back to a request type. It is case-sensitive, has no entry for
        /// "RTC", and returns an empty string for any other letter.
        /// </summary>
        public static string AppointmentRequestTypeFromFirstLetter(string firstLetter)
        {
            switch (firstLetter)
            {
                case "R":
                    return "PtCSch";
                case "E":
                    return "EWL";
                case "C":
                    return "CONSULT";
                case "P":
                    return "PROCEDURE";
                case "A":
                    return "APPT";
                case "V":
                    return "VETERAN";
                case "M":
                    return "MOBILE";
                case "W":
                    return "W2VA";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The inverse of AppointmentRequestTypeFromFirstLetter for eight types. "RTC" maps to
        /// itself rather than a letter, and any other value, including "VVC", returns an empty
        /// string.
        /// </summary>
        public static string AppointmentRequestTypeCode(string appointmentRequestType)
        {
            switch (appointmentRequestType)
            {
                case "PtCSch":
                    return "R";
                case "EWL":
                    return "E";
                case "CONSULT":
                    return "C";
                case "PROCEDURE":
                    return "P";
                case "APPT":
                    return "A";
                case "VETERAN":
                    return "V";
                case "MOBILE":
                    return "M";
                case "W2VA":
                    return "W";
                // Because "RTC" is returned whole, passing this code to
                // AppointmentRequestTypeFromFirstLetter gives an empty string rather than "RTC".
                case "RTC":
                    return "RTC";
                default:
                    return string.Empty;
            }
        }

        public static class VaosDetCode
        {
            public const string ScheduledAssigned = "DETCODE29";
            public const string SpecialityNotAvailable = "DETCODE21";
            public const string CancelledAtVeteranRequest = "DETCODE17";
            public const string UnableToReachVeteran = "DETCODE23";
            public const string Other = "DETCODE24";
        }

        public enum OverbookingStatus
        {
            NotRequired = 0,
            Cannot = 1,
            Required = 2
        }
    }
}
