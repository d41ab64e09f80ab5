// Stand-in for the Prism v2 (CompositeWPF) module interface and logger facade. The project's own
// code, written from the callers: each module class implements IModule; the logging namespace is
// only imported, so ILoggerFacade and its enums are declared for it and nothing implements them.
namespace Microsoft.Practices.Composite.Modularity
{
    /// <summary>A module: Initialize registers its types and puts its views into regions.</summary>
    public interface IModule
    {
        void Initialize();
    }
}

namespace Microsoft.Practices.Composite.Logging
{
    /// <summary>Kind of a log message.</summary>
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    /// <summary>Importance of a log message.</summary>
    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }

    /// <summary>Writes log messages.</summary>
    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }
}
