// Test-only stand-in for WPF's PresentationFramework, which Linux lacks. The data layer names
// MessageBox in its error handling; the JIT must resolve that name to compile the methods the
// tests run. A message box shown during a test throws, carrying its text.
namespace System.Windows
{
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public enum MessageBoxButton { OK = 0, OKCancel = 1, YesNoCancel = 3, YesNo = 4 }

    public enum MessageBoxImage { None = 0, Error = 16, Question = 32, Warning = 48, Information = 64 }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            throw new InvalidOperationException(caption + ": " + messageBoxText);
        }
    }
}
