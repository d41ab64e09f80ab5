/*
 * Priority groups dialog that binds to itself; Alt+O and Alt+C move keyboard focus to its OK and
 * Cancel buttons.
 */
using ClinSchd.Infrastructure.Models;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace ClinSchd.Modules.Ribbon.Views
{
  /// <summary>
  /// Interaction logic for PriorityGroupsV.xaml
  /// </summary>
  public partial class PriorityGroupsV : BaseDialogView
  {
    public PriorityGroupsV()
    {
      InitializeComponent();
      this.DataContext = this;
    }

        private void HotkeyHandler(Key k)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                switch (k)
                {
                    case Key.O:
                        Keyboard.Focus(BtnOk);
                        break;
                    case Key.C:
                        Keyboard.Focus(BtnCancel);
                        break;                   
                }
            }
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // When Alt is down the pressed letter arrives in SystemKey, because Key is then
            // Key.System.
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            HotkeyHandler(key);
        }


    }
}
