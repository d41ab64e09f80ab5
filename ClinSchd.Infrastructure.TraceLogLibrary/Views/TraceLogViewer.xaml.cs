using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace ClinSchd.Infrastructure.TraceLogLibrary.Views
{
	/// <summary>
	/// Window that shows a trace log. TraceLogClass sets its DataContext to a TraceLogViewModel
	/// and wires ShowMessage and SortedHandler to the view model's events.
	/// </summary>
	public partial class TraceLogViewer : Window
	{
		public TraceLogViewer(bool useSoftwareRendering)
		{
			InitializeComponent();

			if (useSoftwareRendering)
				SourceInitialized += (s, e) =>
				{
					HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
					if (source != null)
						source.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
				};
		}

		public MessageBoxResult ShowMessage(object sender, string message, string caption, MessageBoxImage image, MessageBoxButton button)
		{
			return MessageBox.Show(this, message, caption, button, image);
		}

		/// <summary>
		/// Marks the sorted column header with its direction. The event is shared by every log, so
		/// sorts of a log this window does not show are ignored.
		/// </summary>
		public void SortedHandler(object sender, string sortedOn, ListSortDirection direction)
		{
			if (sender != DataContext)
				return;

			string mark = direction == ListSortDirection.Ascending ? " \u25B2" : " \u25BC";
			itemNoHeader.Content = "No." + (sortedOn == "ItemNo" ? mark : "");
			classHeader.Content = "Class" + (sortedOn == "ClassText" ? mark : "");
			typeHeader.Content = "Type" + (sortedOn == "TypeText" ? mark : "");
		}

		void LogListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Keeps the item chosen by navigation or search in view.
			if (logListView.SelectedItem != null)
				logListView.ScrollIntoView(logListView.SelectedItem);
		}
	}
}
