/*
 * Collects the access and verify codes from password boxes, hands them to the presentation model
 * and, on acceptance, closes with a true dialog result; a refusal shows the model's message and
 * clears both boxes for another try.
 */
using System.Windows;
using ClinSchd.Infrastructure;

namespace ClinSchd.Modules.VAR.VAR
{
    /// <summary>Asks for the codes until the request service accepts them or the user cancels.</summary>
    public partial class VaosLoginView : Window, IVaosLoginView
    {
        public VaosLoginView()
        {
            InitializeComponent();
            Loaded += (sender, e) =>
            {
                Keys.SetRenderingMode(this);
                SetFocus();
            };
        }

        public IVaosLoginPresentationModel Model
        {
            get => DataContext as IVaosLoginPresentationModel;
            set => DataContext = value;
        }

        public void SetFocus()
        {
            AccessCodeBox.Focus();
        }

        public void ResetCodes()
        {
            AccessCodeBox.Clear();
            VerifyCodeBox.Clear();
            SetFocus();
        }

        private async void SignOnButton_Click(object sender, RoutedEventArgs e)
        {
            Model.AccessCode = AccessCodeBox.Password;
            Model.VerifyCode = VerifyCodeBox.Password;
            // Returns silently when either code is empty.
            if (!Model.IsValid) return;
            // Disabled while the sign-on is awaited, so a second click can't start another.
            SignOnButton.IsEnabled = false;
            // Requires Model to be a VaosLoginPresentationModel, the type that has SignOnAsync.
            bool signedOn = await ((VaosLoginPresentationModel)Model).SignOnAsync();
            SignOnButton.IsEnabled = true;
            if (signedOn)
            {
                DialogResult = true;
                return;
            }
            MessageText.Text = Model.ValidationMessage.Message;
            ResetCodes();
        }
    }
}
