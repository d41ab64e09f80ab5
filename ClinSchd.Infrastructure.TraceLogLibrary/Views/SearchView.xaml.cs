using System.Windows;

namespace ClinSchd.Infrastructure.TraceLogLibrary.Views
{
	/// <summary>
	/// Prompt for a search text. The caller sets DataContext to a SearchViewModel whose
	/// CloseCallback closes this window.
	/// </summary>
	public partial class SearchView : Window
	{
		public SearchView()
		{
			InitializeComponent();
		}
	}
}
