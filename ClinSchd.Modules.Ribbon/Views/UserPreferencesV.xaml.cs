/*
 * Code-behind for the user preferences dialog. It enables drag-and-drop reordering of the column
 * settings list and keeps sort-order choices unique across columns. It also adds Alt hotkeys for
 * OK, Clear and Cancel.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClinSchd.Infrastructure;
using ClinSchd.Modules.Ribbon.ViewModels;
using Telerik.Windows.Controls;
using WPF.JoshSmith.ServiceProviders.UI;

namespace ClinSchd.Modules.Ribbon.Views
{
  /// <summary>
  /// Interaction logic for UserPreferencesV.xaml
  /// </summary>
  public partial class UserPreferencesV
  {
    private UserPreferencesVM _vm;
    /// <summary>
    /// The DataContext is cast and cached on first use, so a later DataContext change is not seen,
    /// and a non-UserPreferencesVM context throws.
    /// </summary>
    private UserPreferencesVM VM => _vm ?? (_vm = (UserPreferencesVM)DataContext);

    public UserPreferencesV()
    {
            InitializeComponent();
    }
        
        private void BaseDialogView_Loaded(object sender, RoutedEventArgs e)
        {
            var dragMgr1 = new ListViewDragDropManager<ColumnSetting>(Columns);
            
            // If there are columns, the first one is selected; if there are none, the empty list
            // gets keyboard focus instead.
            if (Columns.Items.Count > 0)
            {
                Columns.SelectedIndex = 0;
            }
            else
            {
                Keyboard.Focus(Columns);
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = (ComboBox) sender;
            var rs = (ColumnSetting) cb.DataContext;

            // This keeps each sort order value on at most one column. For example, if column A
            // holds "1" and column B then picks "1", A's value is cleared to "". Matching uses the
            // changed column's current SortOrder value.
            foreach (var us in VM.ColumnSettings.Where(us => us.SortOrder == rs.SortOrder && us.Name != rs.Name))
            {
                us.SortOrder = "";
            }
        }

        private void HotKeyHandler(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                var key = e.Key == Key.System ? e.SystemKey : e.Key;

                switch (key)
                {
                    case Key.O:
                        Keyboard.Focus(OkButton);
                        break;
                    case Key.L:
                        Keyboard.Focus(ClearButton);
                        break;

                    case Key.C:
                        Keyboard.Focus(CancelButton);
                        break;
                }
            }
        }
    }
}
