// Test-only stand-in for WPF's Window type name. View interfaces name Window in their members
// (e.g. an Owner property); a plain test view that implements such an interface can only be
// loaded when the name resolves. It has no behaviour: nothing in the tests shows a window.
namespace System.Windows
{
    public class Window
    {
    }
}
