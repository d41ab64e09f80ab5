// Test-only stand-in for WPF's Window: the user preferences model names it (its reset command
// takes the window, and it keeps its view). No window is shown in a test.
namespace System.Windows
{
    public class Window
    {
    }
}
