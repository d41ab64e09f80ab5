using System;
using System.Windows.Input;

namespace ClinSchd.Infrastructure.TraceLogLibrary.ViewModels
{
	/// <summary>
	/// Model of the search prompt. OK passes the search text to CloseCallback, Cancel passes null.
	/// </summary>
	public class SearchViewModel : BaseViewModel
	{
		private string _title;
		private string _promptText;
		private string _searchText;

		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				NotifyPropertyChanged("Title");
			}
		}

		public string PromptText
		{
			get { return _promptText; }
			set
			{
				_promptText = value;
				NotifyPropertyChanged("PromptText");
			}
		}

		public string SearchText
		{
			get { return _searchText; }
			set
			{
				_searchText = value;
				NotifyPropertyChanged("SearchText");
			}
		}

		public Action<string> CloseCallback
		{
			get;
			set;
		}

		public ICommand OkCommand
		{
			get
			{
				return GetCommand("OkCommand", _ =>
				{
					if (CloseCallback != null)
						CloseCallback(SearchText);
				});
			}
		}

		public ICommand CancelCommand
		{
			get
			{
				return GetCommand("CancelCommand", _ =>
				{
					if (CloseCallback != null)
						CloseCallback(null);
				});
			}
		}
	}
}
