// Test-only stand-in for Windows Forms' MessageBox, which Linux lacks. The patient-selection
// services name it in their error handling; the JIT must resolve that name to compile the
// methods the tests run. A message box shown during a test throws, carrying its text.
namespace System.Windows.Forms
{
    public enum DialogResult { None = 0, OK = 1 }

    public static class MessageBox
    {
        public static DialogResult Show(string text, string caption)
        {
            throw new InvalidOperationException(caption + ": " + text);
        }
    }
}
