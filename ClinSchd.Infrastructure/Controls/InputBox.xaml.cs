using System.Windows;
using System.Windows.Controls;

namespace ClinSchd.Infrastructure.Controls
{
    /// <summary>
    /// Interaction logic for InputBox.xaml
    /// </summary>
    public partial class InputBox : UserControl
    {
        /// <summary> Initializes a new instance of the <see cref="InputBox" /> class.</summary>
        /// <param name="question">       The question.</param>
        /// <param name="defaultAnswer">  The default answer.</param>
        /// <param name="maxLength">      Maximum length of the text box.</param>
        public InputBox(string question, string defaultAnswer = "", int maxLength = 250)
        {
            // Must run first: the named controls below exist only after the XAML is loaded.
            this.InitializeComponent();
            this.lblQuestion.Content = question;
            this.txtAnswer.Text = defaultAnswer;
            // The default answer is set before the limit, so a longer default is kept whole and
            // only typing is capped.
            this.txtAnswer.MaxLength = maxLength;
        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            // Assumes the control is hosted in a Window; a caller reads DialogResult and Answer
            // after it closes.
            Window.GetWindow(this).Close();
        }

        /// <summary> Gets or sets a value indicating whether the dialog result is OK.</summary>
        public bool DialogResult { get; set; }

        /// <summary> Gets the answer.</summary>
        public string Answer
        {
            get { return this.txtAnswer.Text; }
        }

        private void btnDialogCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Window.GetWindow(this).Close();
        }
    }
}
