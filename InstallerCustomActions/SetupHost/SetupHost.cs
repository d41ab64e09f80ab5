// The setup host's part, for running an installer assembly under Mono: Mono's installutil hands its
// installers no context (so no parameters), and Mono's Installer base class runs no OnAfter* handler.
// It loads the assembly, gives each [RunInstaller(true)] installer a context holding the parameters, and
// calls Install, OnAfterInstall and Commit, or Uninstall and OnAfterUninstall (on Windows, Installer.Install
// and Installer.Uninstall run the OnAfter* handlers themselves).
//   mono SetupHost.exe install|uninstall <installer assembly> [NAME=value ...]
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

static class SetupHost
{
    static void Main(string[] args)
    {
        bool install = args[0] == "install";
        var context = new InstallContext();
        for (int i = 2; i < args.Length; i++)
        {
            int eq = args[i].IndexOf('=');
            context.Parameters[args[i].Substring(0, eq)] = args[i].Substring(eq + 1);
        }
        foreach (Type type in Assembly.LoadFrom(args[1]).GetTypes())
        {
            var run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
            if (!type.IsSubclassOf(typeof(Installer)) || run == null || !run.RunInstaller)
                continue;
            var installer = (Installer)Activator.CreateInstance(type);
            installer.Context = context;
            IDictionary state = new Hashtable();
            if (install)
            {
                installer.Install(state);
                Call(installer, "OnAfterInstall", state);
                installer.Commit(state);
            }
            else
            {
                installer.Uninstall(state);
                Call(installer, "OnAfterUninstall", state);
            }
        }
    }

    static void Call(Installer installer, string handler, IDictionary state)
    {
        try
        {
            installer.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(installer, new object[] { state });
        }
        catch (TargetInvocationException e) when (e.InnerException is PlatformNotSupportedException)
        {
            // Windows-only calls (e.g. access rules) have no meaning here: say so and go on.
            Console.WriteLine(handler + ": " + e.InnerException.Message);
        }
    }
}
