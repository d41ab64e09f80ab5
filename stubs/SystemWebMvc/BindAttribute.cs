// Stand-in for System.Web.Mvc.BindAttribute (ASP.NET MVC model binding). The project's own code,
// written from the callers: the domain entities carry [Bind(Include = "...")]; nothing in this
// program binds models, so the attribute only records the lists it is given.
using System;

namespace System.Web.Mvc
{
    /// <summary>
    /// Names the properties a model binder may fill (Include), must skip (Exclude), and the
    /// prefix of the form fields it reads (Prefix). Lists are comma-separated property names.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class BindAttribute : Attribute
    {
        public string Include { get; set; }

        public string Exclude { get; set; }

        public string Prefix { get; set; }
    }
}
