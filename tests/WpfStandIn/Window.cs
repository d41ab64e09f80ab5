// Test-only stand-in for WPF's Window type name. View interfaces name Window in their members
// (e.g. an Owner property), and the user preferences model names it (its reset command takes the
// window); a plain test view or such a model can only be loaded when the name resolves. It has no
// behaviour: nothing in the tests shows a window.
namespace System.Windows
{
    public class Window
    {
    }
}
