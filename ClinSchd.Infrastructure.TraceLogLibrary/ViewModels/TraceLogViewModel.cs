using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Data;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.IO;
using System.Windows.Documents;

using Microsoft.Win32;

using ClinSchd.Infrastructure.TraceLogLibrary.Models;

namespace ClinSchd.Infrastructure.TraceLogLibrary.ViewModels
{
	/// <summary>
	/// _logItemsList holds every entry received, in order of arrival, and is the source for
	/// rebuilding the filtered _displayItemsList. _doc is a parallel XML copy used for export and
	/// dumps. Both are capped at LogMax by TrimLogSize.
	/// </summary>
	internal class TraceLogViewModel : BaseViewModel, IDisposable
	{
		/// <summary>
		/// Count of items in the log; used for generation of the sequence numbers
		/// </summary>
		private int _logCount;

		/// <summary>
		/// The maximum number of trace log items that would be retained before
		/// the oldest ones are purged
		/// </summary>
		private int _logMax = 1000;

		/// <summary>
		/// The trace log items currently displayed, after the filters are applied
		/// </summary>
		public List<LogItemModel> _displayItemsList;

		/// <summary>
		/// The trace log items in the order they were received, not filtered
		/// </summary>
		private readonly List<LogItemModel> _logItemsList;

		/// <summary>
		/// The last log item clicked in the log grid
		/// </summary>
		private LogItemModel _selectedType;

		/// <summary>
		/// The list of class names that are to be EXCLUDED from the view log
		/// </summary>
		private readonly List<string> _classFilters;

		/// <summary>
		/// The list of type names that are to be EXCLUDED from the view log
		/// </summary>
		private readonly List<string> _typeFilters;

		/// <summary>
		/// The result of the last search for a type
		/// </summary>
		public string LastSearchType = "";

		/// <summary>
		/// The result of the last search for text
		/// </summary>
		public string LastSearchText = "";

		/// <summary>
		/// If true, newly added trace log items will not be added to the view log
		/// </summary>
		private bool _suspended;

		/// <summary>
		/// The column on which the grid was last sorted
		/// </summary>
		private string _sortColumn = "ItemNo";

		/// <summary>
		/// The direction of the last sort
		/// </summary>
		private ListSortDirection _sortDirection = ListSortDirection.Ascending;

		/// <summary>
		/// The last location to which a file was exported
		/// </summary>
		private string _lastExportFileName = "";

		/// <summary>
		/// The function to handle displaying messages requested by the logger
		/// </summary>
		public static event MessageBoxRequestHandler MessageBoxRequestEvent;

		/// <summary>
		/// The function to handle requesting the type to search for
		/// </summary>
		public static event SearchTextRequestHandler SearchTypeRequestEvent;

		/// <summary>
		/// The function to handle requesting the text to search for
		/// </summary>
		public static event SearchTextRequestHandler SearchTextRequestEvent;

		/// <summary>
		/// The function to handle notification that the log was sorted
		/// </summary>
		public static event SortedHandler SortedEvent;

		/// <summary>
		/// The collection view source resource defined in the view that displays
		/// the log
		/// </summary>
		private readonly CollectionViewSource _collectionViewSource;

		/// <summary>
		/// The timer used to process new trace log items after they are received
		/// </summary>
		private DispatcherTimer _enqueueTimer;

		/// <summary>
		/// If true, the log is written to the dump file whenever it changes.
		/// </summary>
		public bool AutoDump
		{
			get { return _autoDump; }
			set { _autoDump = value; }
		}

		public Action<LogItemModel> CloseCallback
		{
			get;
			set;
		}

		public Visibility ClearClassFiltersVisibility
		{
			get { return _classFilters.Count > 0 ? Visibility.Visible : Visibility.Hidden; }
		}

		/// <summary>
		/// This collapses, so it takes no layout space, while the other visibility properties hide
		/// and keep their space.
		/// </summary>
		public Visibility ClearFiltersVisibility
		{
			get { return ClearAllFiltersVisibility == Visibility.Visible ? Visibility.Visible : Visibility.Collapsed; }
		}

		public Visibility ClearTypeFiltersVisibility
		{
			get { return _typeFilters.Count > 0 ? Visibility.Visible : Visibility.Hidden; }
		}

		public Visibility ClearAllFiltersVisibility
		{
			get { return ClearClassFiltersVisibility == Visibility.Visible || ClearTypeFiltersVisibility == Visibility.Visible ? Visibility.Visible : Visibility.Hidden; }
		}

		public string ClassFilterCount
		{
			// Shows "none" instead of 0.
			get { return _classFilters.Count == 0 ? "none" : _classFilters.Count.ToString(); }
		}

		public int CurrentLogCount
		{
			get { return DisplayItemsList.Count; }
		}

		/// <summary>
		/// File name for dump files.
		/// </summary>
		public string DumpFileLocation
		{
			get { return _autoDumpFileName; }
			set { _autoDumpFileName = value; }
		}

		public ListCollectionView DisplayItemsList
		{
			get
			{
				try
				{
					// The source is rebound on every read because TrimLogSize swaps in a new list
					// instead of changing the old one.
					_collectionViewSource.Source = _displayItemsList;
				}
				catch (Exception e)
				{
					ShowMessageBox("Error in getDisplayItemsList: " + e.Message, "ERROR", MessageBoxImage.Error, MessageBoxButton.OK);
				}
				return (ListCollectionView)_collectionViewSource.View;
			}
		}

		public int LogCount
		{
			get { return _logCount; }
			set
			{
				_logCount = value;
				NotifyPropertyChanged("LogCount");
			}
		}

		public int LogMax
		{
			get { return _logMax; }
			set
			{
				_logMax = value;
				NotifyPropertyChanged("LogMax");

				// Lowering LogMax trims at once. Raising it later does not bring dropped entries
				// back.
				TrimLogSize();
			}
		}

		public LogItemModel SelectedType
		{
			get { return _selectedType; }
			set
			{
				_selectedType = value;
				NotifyPropertyChanged("SelectedType");
			}
		}


		private LogItemModel _selectedText;

		public LogItemModel SelectedText
		{
			get { return _selectedText; }
			set { _selectedText = value; }
		}

		public string SuspendButtonText
		{
			get { return _suspended ? "Resume" : "Suspend"; }
		}

		public string TypeFilterCount
		{
			get { return _typeFilters.Count == 0 ? "none" : _typeFilters.Count.ToString(); }
		}

		public string TextSearch { get; set; }

		private bool BOF
		{
			get
			{
				// An empty list counts as both BOF and EOF, which disables all four navigation
				// commands. No selection counts as neither, so they stay enabled. The check
				// compares ItemNo, not references.
				if (_displayItemsList.Count == 0)
					return true;
				else if (SelectedType == null)
					return false;
				else
					return SelectedType.ItemNo == _displayItemsList[0].ItemNo;
			}
		}

		private bool EOF
		{
			get
			{
				if (_displayItemsList.Count == 0)
					return true;
				else if (SelectedType == null)
					return false;
				else
					return SelectedType.ItemNo == _displayItemsList[_displayItemsList.Count - 1].ItemNo;
			}
		}

		/// <summary>
		/// Used to create xml from the log items, which can be written to
		/// disk in the event of a failure
		/// </summary>
		private XmlDocument _doc;

		private XmlElement _nodeVIMTraceLog;

		private XmlAttribute _attrExportDate;

		/// <summary>
		/// Autodump trace log.
		/// </summary>
		private bool _autoDump;

		/// <summary>
		/// Default dump file name.
		/// </summary>
		private string _autoDumpFileName = string.Empty;

		/// <summary>
		/// Did document change.
		/// </summary>
		private bool _docChanged = false;

		/// <summary>
		/// Is this an existing log
		/// </summary>
		private bool _isExternalLog = false;
	
		private bool _disposed = false;

		public TraceLogViewModel()
		{
			// Set up log dumping interval timer
			_enqueueTimer = new DispatcherTimer();
			_enqueueTimer.Tick += enqueueTimer_Tick;
			_enqueueTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);

			// Set up content of view log grid

			_displayItemsList = new List<LogItemModel>();

			_logItemsList = new List<LogItemModel>();

			InitializeXML();

			_classFilters = new List<string>();
			_typeFilters = new List<string>();

			_collectionViewSource = new CollectionViewSource();
		}

		/// <summary>
		/// Constructor that accepts an xml string describing a trace log
		/// </summary>
		/// <param name="sourceXML"></param>
		public TraceLogViewModel(string sourceXML)
			: this()
		{
			try
			{
				_isExternalLog = true;
				// Set before parsing so nothing gets appended to a loaded log. This also applies
				// to the Enqueue in the catch below, because Enqueue checks _suspended.
				_suspended = true;

				// Convert the xml string parameter to an xml document
				XmlDocument doc = new XmlDocument();
				// With no resolver, external DTDs and entities named in the text are not fetched.
				doc.XmlResolver = null;
				doc.LoadXml(sourceXML);

				// Make sure that the root node name is valid, this is so we don't get
				// caught out by opening a valid xml file but from a different source
				XmlElement rootNode = doc.DocumentElement;
				if (rootNode == null)
					throw new Exception("The xml string loaded does contain a root node.");
				// The root name must match the element written by InitializeXML, so that files
				// saved by ExportToXML load back in.
				if (rootNode.Name != "VIMTraceLog")
					throw new Exception("The xml string loaded does not represent a valid Trace Log xml string.");

				// Now enumerate all the sibling nodes
				XmlNode tlItem = rootNode.FirstChild;
				// A root with no children is reported the same way as a parse failure, through the
				// catch below.
				if (tlItem == null)
					throw new Exception("No log items to display");

				while (tlItem != null)
				{
					LogItemModel log = new LogItemModel(tlItem);
					_logItemsList.Add(log);

					// Get the next sibling
					tlItem = tlItem.NextSibling;
				}

				// Applies LogMax to the loaded entries and builds the display list from them. The
				// entries go into _logItemsList only, not into _doc.
				TrimLogSize();
			}
			catch (Exception e)
			{
				Enqueue(GetType().Name, "Constructor", e);
			}
		}

		public ICommand CloseCommand
		{
			get
			{
				return GetCommand("CloseCommand", _ =>
				{
					if (CloseCallback != null)
					{
						// The close callback always receives null from this command.
						CloseCallback(null);
					}
				}, _ =>
					true);
			}
		}


		public ICommand ClearCommand
		{
			get
			{
				return GetCommand("ClearCommand", _ =>
				{
					// Clearing also starts a fresh XML document with a new ExportDate. LogCount is
					// kept, so numbering continues from where it was.
					_displayItemsList.Clear();
					_logItemsList.Clear();
					InitializeXML();
					TrimLogSize();
				}, _ =>
					true);
			}
		}

		public ICommand ClearAllFiltersCommand
		{
			get
			{
				return GetCommand("ClearAllFiltersCommand", _ =>
				{
					_classFilters.Clear();
					_typeFilters.Clear();
					TrimLogSize();
				}, _ =>
					_classFilters.Count > 0 || _typeFilters.Count > 0);
			}
		}

		public ICommand ClearClassFiltersCommand
		{
			get
			{
				return GetCommand("ClearClassFiltersCommand", _ =>
				{
					_classFilters.Clear();
					TrimLogSize();
				}, _ =>
					_classFilters.Count > 0);
			}
		}

		public ICommand ClearTypeFiltersCommand
		{
			get
			{
				return GetCommand("ClearTypeFiltersCommand", _ =>
				{
					_typeFilters.Clear();
					TrimLogSize();
				}, _ =>
					_typeFilters.Count > 0);
			}
		}

		public ICommand ExportCommand
		{
			get
			{
				return GetCommand("ExportCommand", _ =>
				{
					ExportToXML();
				}, _ =>
					_logItemsList.Count > 0);
			}
		}

		public ICommand FilterByClassCommand
		{
			get
			{
				return GetCommand("FilterByClassCommand", _ =>
				{
					if (SelectedType != null)
					{
						// Filters exclude by exact, case-sensitive string equality. Adding the
						// same class twice is allowed and counts twice in ClassFilterCount.
						_classFilters.Add(SelectedType.ClassText);

						TrimLogSize();
					}
				}, _ =>
					true);
			}
		}

		public ICommand FilterByTypeCommand
		{
			get
			{
				return GetCommand("FilterByTypeCommand", _ =>
				{
					if (SelectedType != null)
					{
						_typeFilters.Add(SelectedType.TypeText);

						TrimLogSize();
					}
				}, _ =>
					true);
			}
		}

		public ICommand FirstCommand
		{
			get
			{
				return GetCommand("FirstCommand", _ =>
				{
					NavigateToItem(0);
				}, _ =>
					!BOF);
			}
		}

		public ICommand LastCommand
		{
			get
			{
				return GetCommand("LastCommand", _ =>
				{
					NavigateToItem(_displayItemsList.Count - 1);
				}, _ =>
					!EOF);
			}
		}

		public ICommand NextCommand
		{
			get
			{
				return GetCommand("NextCommand", _ =>
				{
					// If nothing is selected, the start of -1 becomes 0, so Next goes to the first
					// item. A selection that has been filtered out gives IndexOf -1 and also lands
					// on 0.
					int index = -1;
					if (_displayItemsList.Count > 0 && SelectedType != null)
						index = _displayItemsList.IndexOf(SelectedType);

					if (!(index > _displayItemsList.Count - 1))
						NavigateToItem(++index);
				}, _ =>
					!EOF);
			}
		}

		public ICommand PreviousCommand
		{
			get
			{
				return GetCommand("PreviousCommand", _ =>
				{
					// If nothing is selected, the start is Count, so Previous goes to the last
					// item. With 5 items that is index 4. A selection missing from the list gives
					// -1 and nothing happens.
					int index = _displayItemsList.Count;
					if (_displayItemsList.Count > 0 && SelectedType != null)
						index = _displayItemsList.IndexOf(SelectedType);

					if (!(index < 0))
						NavigateToItem(--index);
				}, _ =>
					!BOF);
			}
		}

		public ICommand PrintLogCommand
		{
			get
			{
				return GetCommand("PrintLogCommand", _ =>
				{
				}, _ =>
					SelectedType != null);
			}
		}

		public ICommand RemoveEntryCommand
		{
			get
			{
				return GetCommand("RemoveEntryCommand", _ =>
				{
					if (SelectedType != null)
						_logItemsList.Remove(SelectedType);

					// The entry is removed from the in-memory list only. Its Item element stays in
					// the XML, so export and dump still include it.
					SelectedType = null;

					TrimLogSize();
				}, _ =>
					SelectedType != null);
			}
		}

		public ICommand SearchTypesCommand
		{
			get
			{
				return GetCommand("SearchTypesCommand", _ =>
				{
					if (SearchTypeRequestEvent != null)
					{
						string searchType = LastSearchType;

						if (_displayItemsList.Count > 0)
						{
							// The search starts just after the selection. With nothing selected,
							// or a selection not in the display list, LastIndexOf gives -1 and the
							// search covers the whole list.
							int startIndex = _displayItemsList.LastIndexOf(SelectedType) + 1;
							// The handler receives the last search string by ref and can replace
							// it. A false return cancels. LastSearchType is stored only when a
							// match is found.
							if (SearchTypeRequestEvent(this, ref searchType))
							{
								int index = PerformTypeSearch(searchType, startIndex, _displayItemsList.Count - 1);
								if (index != -1)
								{
									NavigateToItem(index);
									LastSearchType = searchType;
								}
							}
						}
					}
				}, _ =>
					true);
			}
		}

		public ICommand SearchNextTypeCommand
		{
			get
			{
				return GetCommand("SearchNextTypeCommand", _ =>
				{
					if (SearchTypeRequestEvent != null)
					{
						string searchType = LastSearchType;

						if (_displayItemsList.Count > 0)
						{
							int startIndex = _displayItemsList.LastIndexOf(SelectedType) + 1;
							int index = PerformTypeSearch(searchType, startIndex, _displayItemsList.Count - 1);
							if (index != -1)
							{
								NavigateToItem(index);
								LastSearchType = searchType;
							}
						}
					}
				}, _ =>
					true);
			}
		}

		public ICommand SearchTextCommand
		{
			get
			{
				return GetCommand("SearchTextCommand", _ =>
				{
					if (SearchTextRequestEvent != null)
					{
						string searchText = LastSearchText;

						if (_displayItemsList.Count > 0)
						{
							int startIndex = _displayItemsList.LastIndexOf(SelectedType) + 1;
							if (SearchTextRequestEvent(this, ref searchText))
							{
								int index = PerformTextSearch(searchText, startIndex, _displayItemsList.Count - 1);
								if (index != -1)
								{
									NavigateToItem(index);
									LastSearchText = searchText;
								}
							}
						}
					}
				}, _ =>
					true);
			}
		}

		public ICommand SearchNextTextCommand
		{
			get
			{
				return GetCommand("SearchNextTextCommand", _ =>
				{
					if (SearchTextRequestEvent != null)
					{
						string searchText = LastSearchText;

						if (_displayItemsList.Count > 0)
						{
							int startIndex = _displayItemsList.LastIndexOf(SelectedType) + 1;
							int index = PerformTextSearch(searchText, startIndex, _displayItemsList.Count - 1);
							if (index != -1)
							{
								NavigateToItem(index);
								LastSearchText = searchText;
							}
						}
					}
				}, _ =>
					true);
			}
		}

		public ICommand SortByClassCommand
		{
			get
			{
				return GetCommand("SortByClassCommand", _ =>
				{
					Sort("ClassText");
				}, _ =>
					true);
			}
		}

		public ICommand SortByItemNoCommand
		{
			get
			{
				return GetCommand("SortByItemNoCommand", _ =>
				{
					Sort("ItemNo");
				}, _ =>
					true);
			}
		}

		public ICommand SortByTypeCommand
		{
			get
			{
				return GetCommand("SortByTypeCommand", _ =>
				{
					Sort("TypeText");
				}, _ =>
					true);
			}
		}

		public ICommand SuspendCommand
		{
			get
			{
				return GetCommand("SuspendCommand", _ =>
				{
					_suspended = !_suspended;
					NotifyPropertyChanged("SuspendButtonText");
				}, _ =>
					!_isExternalLog);
			}
		}

		/// <summary>
		/// Adds an entry to the display log; typically only used to log views and client messages
		/// </summary>
		/// <param name="classText"></param>
		/// <param name="typeText"></param>
		/// <param name="messageText"></param>
		public void Enqueue(string classText, string typeText, string messageText)
		{
			// While suspended, entries are discarded, not held back for later.
			if (!_suspended)
			{
				string stage = "";

				try
				{
					stage = "1";
					// Post-increment: the item gets the current LogCount, starting at 0, and the
					// setter raises LogCount changed. Numbering is never reset, not even by
					// ClearCommand.
					LogItemModel item = new LogItemModel(LogCount++, classText, typeText, messageText);
					_logItemsList.Add(item);
					AddLogItemToXML(item);

					stage = "2";
					// Stopping and then starting again restarts the 500 ms interval. A burst of
					// entries therefore causes one rebuild, 500 ms after the last entry. For
					// example, 20 entries 100 ms apart cause a single trim.
					_enqueueTimer.Stop();
					_enqueueTimer.Start();
				}
				catch (Exception e)
				{
					ShowMessageBox("Error in Enqueue( " + stage + " ): " + e.Message, "ERROR", MessageBoxImage.Error, MessageBoxButton.OK);
				}
			}
		}

		/// <summary>
		/// Adds an entry to the display log; typically only used to log DAL calls
		/// </summary>
		/// <param name="rpcName"></param>
		/// <param name="parameters"></param>
		/// <param name="response"></param>
		/// <param name="executeTimesList"></param>
		public void Enqueue(string rpcName, object parameters, object response, List<TimeSpan?> executeTimesList = null)
		{
			if (!_suspended)
			{
				try
				{
					LogItemModel item = new LogItemModel(LogCount++, rpcName, parameters, response, executeTimesList);
					_logItemsList.Add(item);
					AddLogItemToXML(item);

					// Start a timer that will process the queue after it finishes
					_enqueueTimer.Stop();
					_enqueueTimer.Start();
				}
				catch (Exception e)
				{
					ShowMessageBox("Error in Enqueue: " + e.Message, "ERROR", MessageBoxImage.Error, MessageBoxButton.OK);
				}
			}
		}

		/// <summary>
		/// Adds an entry to the display log; typically only used to log errors
		/// </summary>
		/// <param name="className"></param>
		/// <param name="methodName"></param>
		/// <param name="exception"></param>
		public void Enqueue(string className, string methodName, Exception exception)
		{
			if (!_suspended)
			{
				try
				{
					LogItemModel item = new LogItemModel(LogCount++, className, methodName, exception);
					_logItemsList.Add(item);
					AddLogItemToXML(item);

					// Start a timer that will process the queue after it finishes
					_enqueueTimer.Stop();
					_enqueueTimer.Start();
				}
				catch (Exception e)
				{
					ShowMessageBox("Error in Enqueue: " + e.Message, "ERROR", MessageBoxImage.Error, MessageBoxButton.OK);
				}
			}
		}

		/// <summary>
		/// Saves the log to an xml file that can be reopened using the viewer
		/// </summary>
		/// <param name="fileName"></param>
		public void ExportToXML(string fileName)
		{
			_doc.Save(fileName);
		}

		/// <summary>
		/// Returns a string that is an xml doc representing the trace log
		/// </summary>
		/// <returns></returns>
		public string ReadLog()
		{
			return _doc.OuterXml;
		}

		/// <summary>
		/// Unsubscribes or resubscribes the specified handler for the MessageBoxRequestEvent.
		/// </summary>
		/// <param name="handler"></param>
		/// <param name="subscribe"></param>
		public void SetMessageBoxRequestHandler(MessageBoxRequestHandler handler,
			bool subscribe)
		{
			// Handlers are held by a static event until removed, and they serve every instance.
			if (subscribe)
				MessageBoxRequestEvent += handler;
			else
				MessageBoxRequestEvent -= handler;
		}

		/// <summary>
		/// Unsubscribes or resubscribes the specified handler for the SearchTypeRequestEvent and
		/// the SearchTextRequestEvent.
		/// </summary>
		/// <param name="handler"></param>
		/// <param name="subscribe"></param>
		public void SetSearchBoxRequestHandler(SearchTextRequestHandler handler,
			bool subscribe)
		{
			if (subscribe)
				SearchTypeRequestEvent += handler;
			else
				SearchTypeRequestEvent -= handler;
			if (subscribe)
				SearchTextRequestEvent += handler;
			else
				SearchTextRequestEvent -= handler;
		}

		/// <summary>
		/// Unsubscribes or resubscribes the specified handler for the SortedEvent.
		/// </summary>
		/// <param name="handler"></param>
		/// <param name="subscribe"></param>
		public void SetSortedHandler(SortedHandler handler,
			bool subscribe)
		{
			if (subscribe)
				SortedEvent += handler;
			else
				SortedEvent -= handler;
		}

		/// <summary>
		/// External call used to open a log entry that can be	updated later
		/// </summary>
		/// <param name="classText"></param>
		/// <param name="typeText"></param>
		/// <param name="messageText"></param>
		public int? LogItemOpen(string classText, string typeText, string messageText)
		{
			if (!_suspended)
			{
				string stage = "";
				try
				{
					stage = "1";
					// The entry goes only into the in-memory list. Its XML element is written when
					// LogItemClose runs. An entry that is never closed does not appear in an
					// export or a dump.
					LogItemModel item = new LogItemModel(LogCount++, classText, typeText, new List<string>() { messageText });
					_logItemsList.Add(item);

					stage = "2";
					_enqueueTimer.Stop();
					_enqueueTimer.Start();

					// This ItemNo is the handle for LogItemUpdate and LogItemClose. The method
					// returns null when suspended or when creating the entry fails.
					return item.ItemNo;
				}
				catch (Exception e)
				{
					ShowMessageBox("Error in Enqueue( " + stage + " ): " + e.Message, "ERROR", MessageBoxImage.Error, MessageBoxButton.OK);
				}
			}

			return null;
		}

		/// <summary>
		/// External call used to update the composite string for an existing log item
		/// </summary>
		/// <param name="itemNo"></param>
		/// <param name="logText"></param>
		public void LogItemUpdate(int? itemNo, string logText)
		{
			if (!itemNo.HasValue)
				return;

			if (!_suspended)
			{
				try
				{
					// Looked up by ItemNo. If the entry has already been trimmed, the text is
					// ignored.
					LogItemModel logItem = _logItemsList.FirstOrDefault(i => i.ItemNo == itemNo.Value);
					logItem?.AddToComposite(logText);

				}
				catch (Exception e)
				{
					_logItemsList.Add(new LogItemModel(LogCount++, GetType().Name, "LogItemUpdate", new Exception("Error logging text: " + logText, e)));
				}
			}
		}

		/// <summary>
		/// Will add the log text to the LogItemModel provided it can be found in the list,
		/// and then write the item to the xml log.
		/// </summary>
		/// <param name="itemNo"></param>
		/// <param name="logText"></param>
		public void LogItemClose(int? itemNo, string logText)
		{
			if (!itemNo.HasValue)
				return;

			if (!_suspended)
			{
				try
				{
					LogItemModel logItem = _logItemsList.FirstOrDefault(i => i.ItemNo == itemNo.Value);
					if (logItem != null)
					{
						logItem?.AddToComposite(logText);
						// The Item element is appended at close time, so its place in the XML
						// reflects when it was closed.
						AddLogItemToXML(logItem);
					}

					// Start a timer that will process the queue after it finishes
					_enqueueTimer.Stop();
					_enqueueTimer.Start();
				}
				catch (Exception e)
				{
					_logItemsList.Add(new LogItemModel(LogCount++, GetType().Name, "LogItemUpdate", e));
				}
			}
		}

		/// <summary>
		/// If the auto dump option was selected when the log was opened
		/// this method is used to write the log to a predefined file on the
		/// local hardrive.
		/// </summary>
		private void AutoDumpLog()
		{
			// Writes only when auto dump is on and the XML has changed. _docChanged is never
			// cleared here, so after the first change every rebuild rewrites the file.
			if (_autoDump && _docChanged)
			{
				if (string.IsNullOrEmpty(_autoDumpFileName))
					_autoDumpFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TraceLogDump.xml");

				ExportToXML(_autoDumpFileName);
			}
		}

		/// <summary>
		/// Initializes the doc to save the trace log into.
		/// </summary>
		private void InitializeXML()
		{
			_doc = new XmlDocument();

			XmlDeclaration xmldecl;
			// DocumentElement is still null here, and InsertBefore with a null reference appends.
			// The declaration therefore comes before the root appended below.
			xmldecl = _doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
			XmlElement root = _doc.DocumentElement;
			_doc.InsertBefore(xmldecl, root);


			_nodeVIMTraceLog = _doc.CreateElement(string.Empty, "VIMTraceLog", string.Empty);
			_attrExportDate = _doc.CreateAttribute(string.Empty, "ExportDate", string.Empty);
			// The month abbreviation follows the current culture.
			_attrExportDate.Value = DateTime.Now.ToString("dd-MMM-yyyy HH:mm");
			_nodeVIMTraceLog.Attributes.Append(_attrExportDate);
			_doc.AppendChild(_nodeVIMTraceLog);
		}

		/// <summary>
		/// Writes a log element to the predefined xml structure.
		/// </summary>
		/// <param name="item"></param>
		private void AddLogItemToXML(LogItemModel item)
		{
			// Each Item carries TraceSeq, which is the ItemNo, and four SubItems, Index 0 to 3:
			// class, type, timestamp and message, each in CDATA. The loading constructor reads
			// files of this shape.
			XmlElement nodeItem = _doc.CreateElement(string.Empty, "Item", string.Empty);
			XmlAttribute attrSeq = _doc.CreateAttribute(string.Empty, "TraceSeq", string.Empty);
			attrSeq.Value = item.ItemNo.ToString();
			nodeItem.Attributes.Append(attrSeq);
			_nodeVIMTraceLog.AppendChild(nodeItem);

			XmlElement nodeSubItem = _doc.CreateElement(string.Empty, "SubItem", string.Empty);
			XmlAttribute attrIndex = _doc.CreateAttribute(string.Empty, "Index", string.Empty);
			attrIndex.Value = "0";
			nodeSubItem.Attributes.Append(attrIndex);
			XmlCDataSection xmlCData = _doc.CreateCDataSection(item.ClassText);
			nodeSubItem.AppendChild(xmlCData);
			nodeItem.AppendChild(nodeSubItem);

			nodeSubItem = _doc.CreateElement(string.Empty, "SubItem", string.Empty);
			attrIndex = _doc.CreateAttribute(string.Empty, "Index", string.Empty);
			attrIndex.Value = "1";
			nodeSubItem.Attributes.Append(attrIndex);
			xmlCData = _doc.CreateCDataSection(item.TypeText);
			nodeSubItem.AppendChild(xmlCData);
			nodeItem.AppendChild(nodeSubItem);

			nodeSubItem = _doc.CreateElement(string.Empty, "SubItem", string.Empty);
			attrIndex = _doc.CreateAttribute(string.Empty, "Index", string.Empty);
			attrIndex.Value = "2";
			nodeSubItem.Attributes.Append(attrIndex);
			// Timestamps keep milliseconds, and the month name depends on the culture.
			xmlCData = _doc.CreateCDataSection(item.TimeStamp.ToString("dd-MMM-yyyy HH:mm:ss.fff"));
			nodeSubItem.AppendChild(xmlCData);
			nodeItem.AppendChild(nodeSubItem);

			nodeSubItem = _doc.CreateElement(string.Empty, "SubItem", string.Empty);
			attrIndex = _doc.CreateAttribute(string.Empty, "Index", string.Empty);
			attrIndex.Value = "3";
			nodeSubItem.Attributes.Append(attrIndex);
			xmlCData = _doc.CreateCDataSection(item.XmlLogMessage);
			nodeSubItem.AppendChild(xmlCData);
			nodeItem.AppendChild(nodeSubItem);

			// Marks the XML for the next auto dump.
			_docChanged = true;
		}

		/// <summary>
		/// Processes the queue of items added when this event expires after the last item reaches the queue
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void enqueueTimer_Tick(object sender, EventArgs e)
		{
			// Stopped so the timer acts as a one-shot that fires once per burst.
			_enqueueTimer.Stop();

			TrimLogSize();
		}

		#region Saving and Restoring Log Files

		/// <summary>
		/// Prompts for a location to save the file, then calls ExportToXML
		/// with that location to export the log items to an xml file
		/// </summary>
		private void ExportToXML()
		{
			// ExportDate is refreshed only on interactive export. Auto dumps and
			// ExportToXML(string) keep the date from InitializeXML or from the last interactive
			// export.
			_attrExportDate.Value = DateTime.Now.ToString("dd-MMM-yyyy HH:mm");

			SaveFileDialog dialog = new SaveFileDialog()
			{
				FileName = _lastExportFileName,
				DefaultExt = ".xml",
				Filter = "XML Documents (.xml)|*.xml"
			};

			// Display SaveFileDialog by calling ShowDialog method
			bool? result = dialog.ShowDialog();

			// Save to the selected file name
			if (result == true)
			{
				_lastExportFileName = dialog.FileName;
				ExportToXML(_lastExportFileName);
			}
		}
		#endregion

		#region Navigating the log console

		/// <summary>
		/// Auto navigates to the the indexed log item in the log display window
		/// </summary>
		/// <param name="index"></param>
		public void NavigateToItem(int index)
		{
			if (_displayItemsList.Count == 0)
				return;

			// The index must be within 0 to Count-1. Only the empty list is guarded. Reselecting
			// the current item is skipped, which avoids a redundant property change.
			if (SelectedType != null && SelectedType.ItemNo == _displayItemsList[index].ItemNo)
				return;

			SelectedType = _displayItemsList[index];
		}

		/// <summary>
		/// Performs a search for the indicated type in the log list between the indicated indexes
		/// </summary>
		/// <param name="type"></param>
		/// <param name="startIndex"></param>
		/// <param name="endIndex"></param>
		/// <returns></returns>
		public int PerformTypeSearch(string type, int startIndex, int endIndex, bool allowRecurse = true)
		{
			int returnValue = -1;

			for (int index = startIndex; index <= endIndex; ++index)
			{
				LogItemModel item = _displayItemsList[index];

				// Use to uppercase otherwise potential default filtering would
				// be case sensitive
				string compareType = item.TypeText;
				// The match is a case-insensitive substring test. An empty search string matches
				// the first item in the range.
				if (compareType.ToUpper().Contains(type.ToUpper()))
				{
					returnValue = index;
					break;
				}
			}

			// A miss offers one wrap to the top. The wrapped call passes allowRecurse false, so a
			// second miss shows "not found" instead of asking again. For example, starting at 7 of
			// 10 searches 7 to 9 and then 0 to 6.
			if (returnValue == -1 & allowRecurse)
			{
				MessageBoxResult result = ShowMessageBox(String.Format("Search Types did not find the value \"{0}\" between the currently selected item and the end of the trace.\nDo you want to continue the search from the top of the Trace ?", type),
					"Search Types Results", MessageBoxImage.Question, MessageBoxButton.YesNo);
				if (result == MessageBoxResult.Yes)
					returnValue = PerformTypeSearch(type, 0, startIndex - 1, false);
			}
			else if (returnValue == -1)
				ShowMessageBox(String.Format("Search Types did not find the value \"{0}\".", type),
					"Search Types Results", MessageBoxImage.Asterisk, MessageBoxButton.OK);

			return returnValue;
		}

		/// <summary>
		/// Performs a search for the indicated text in the log list between the indicated indexes
		/// </summary>
		/// <param name="text"></param>
		/// <param name="startIndex"></param>
		/// <param name="endIndex"></param>
		/// <returns></returns>
		public int PerformTextSearch(string text, int startIndex, int endIndex, bool allowRecurse = true)
		{
			int returnValue = -1;

			for (int index = startIndex; index <= endIndex; ++index)
			{
				LogItemModel item = _displayItemsList[index];

				string compareType = item.MessageText;
				// This test is case-sensitive, unlike PerformTypeSearch.
				if (compareType.Contains(text))
				{
					returnValue = index;
					break;
				}
			}

			if (returnValue == -1 & allowRecurse)
			{
				MessageBoxResult result = ShowMessageBox(String.Format("Search text did not find the value \"{0}\" between the currently selected item and the end of the trace.\nDo you want to continue the search from the top of the Trace ?", text),
					"Search Text Results", MessageBoxImage.Question, MessageBoxButton.YesNo);
				if (result == MessageBoxResult.Yes)
					returnValue = PerformTextSearch(text, 0, startIndex - 1, false);
			}
			else if (returnValue == -1)
				ShowMessageBox(String.Format("Search text did not find the value \"{0}\".", text),
					"Search Text Results", MessageBoxImage.Asterisk, MessageBoxButton.OK);

			return returnValue;
		}
		#endregion

		/// <summary>
		/// If the message box message handler is set, it will be called, otherwise this does nothing 
		/// </summary>
		/// <param name="message"></param>
		/// <param name="caption"></param>
		/// <param name="image"></param>
		/// <param name="button"></param>
		private MessageBoxResult ShowMessageBox(string message, string caption, MessageBoxImage image, MessageBoxButton button)
		{
			// The event is static and shared by all instances. With several handlers, the result
			// comes from the last one invoked.
			if (MessageBoxRequestEvent != null)
				return MessageBoxRequestEvent(this, message, caption, image, button);

			// With no handler, every prompt counts as Cancel. Wrap-around questions are treated as
			// no, and error messages are dropped.
			return MessageBoxResult.Cancel;
		}

		#region Sort & Size Methods

		/// <summary>
		/// Sorts the grid columns in the order specified
		/// </summary>
		/// <param name="parameter"></param>
		private void Sort(string parameter)
		{
			string column = parameter;
			if (_sortColumn == column)
			{
				// Clicking the same column again flips the direction, and a new column starts
				// ascending. The initial column is ItemNo ascending, so the first ItemNo sort
				// gives descending.
				_sortDirection = _sortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
			}
			else
			{
				_sortColumn = column;
				_sortDirection = ListSortDirection.Ascending;
			}

			// Cleared so that only one sort key applies at a time.
			_collectionViewSource.SortDescriptions.Clear();
			// Sorting changes only the view. _displayItemsList keeps the filtered order of
			// arrival, and navigation and search indexes refer to that order, not to the order in
			// the grid.
			_collectionViewSource.SortDescriptions.Add(new SortDescription(_sortColumn, _sortDirection));

			if (SortedEvent != null)
				SortedEvent(this, _sortColumn, _sortDirection);
		}

		/// <summary>
		/// Uses the filter and max settings to remove items
		/// and rebuild in the display list.
		/// </summary>
		private void TrimLogSize()
		{
			try
			{
				// Drops the entry with the lowest ItemNo until the list fits, so trimming goes by
				// sequence number, not by position in the list. For example, with LogMax 1000 and
				// 1003 entries, the three lowest numbers go. A LogMax of zero empties the list.
				while (_logItemsList.Count > LogMax)
				{
					int itemNo = _logItemsList.Min(i => i.ItemNo);
					LogItemModel item = _logItemsList.FirstOrDefault(i => i.ItemNo == itemNo);
					if (item != null)
						_logItemsList.Remove(item);
				}

				// Trim xml document doc
				_docChanged = _docChanged || _nodeVIMTraceLog.ChildNodes.Count > LogMax;

				// The XML is trimmed on its own, by document order. An entry is appended to the
				// XML when it is enqueued or closed, so XML order follows the order of appending,
				// not ItemNo, and the two trims can drop different entries.
				while (_nodeVIMTraceLog.ChildNodes.Count > LogMax)
					_nodeVIMTraceLog.RemoveChild(_nodeVIMTraceLog.FirstChild);

				// Rebuild the Log
				List<LogItemModel> qlist = _logItemsList.ToList();

				if (_classFilters.Count > 0)
					qlist = qlist.Where(i => !(_classFilters.Contains(i.ClassText))).ToList();

				if (_typeFilters.Count > 0)
					qlist = qlist.Where(i => !(_typeFilters.Contains(i.TypeText))).ToList();

				// The list is replaced rather than changed in place. This is why the
				// DisplayItemsList getter rebinds the view source on every read.
				_displayItemsList = qlist;
				NotifyPropertyChanged("DisplayItemsList");

				NotifyPropertyChanged("CurrentLogCount");
				NotifyPropertyChanged("LogCount");
				NotifyPropertyChanged("ClassFilterCount");
				NotifyPropertyChanged("TypeFilterCount");
				NotifyPropertyChanged("ClearClassFiltersVisibility");
				NotifyPropertyChanged("ClearFiltersVisibility");
				NotifyPropertyChanged("ClearTypeFiltersVisibility");
				NotifyPropertyChanged("ClearAllFiltersVisibility");

				// The dump runs after the XML trim, so the file never holds more Item elements
				// than LogMax.
				AutoDumpLog();
			}
			catch (Exception e)
			{
				ShowMessageBox("Error in TrimLogSize: " + e.Message, "ERROR", MessageBoxImage.Error, MessageBoxButton.OK);
			}
		}
		#endregion

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Safe to call more than once. Both Dispose and the finalizer path force a dump when
			// AutoDump is on, even if nothing has changed.
			if (_disposed)
				return;

			// Force dump.
			_docChanged = true;
			AutoDumpLog();

			if (disposing)
			{
				// The timer is touched only on explicit disposal. After that it is null.
				_enqueueTimer.Stop();
				_enqueueTimer.Tick -= enqueueTimer_Tick;
				_enqueueTimer = null;
			}

			_disposed = true;
		}

		~TraceLogViewModel()
		{
			Dispose(false);
		}

		public delegate MessageBoxResult MessageBoxRequestHandler(object sender, string message, string caption, MessageBoxImage image, MessageBoxButton button);

		public delegate bool SearchTextRequestHandler(object sender, ref string searchText);

		public delegate void SortedHandler(object sender, string sortedOn, ListSortDirection direction);
	}
}
