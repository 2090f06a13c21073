using System;
using System.Collections;
using System.Configuration.Install;

/// <summary>
/// The setup host's part, which the setup program plays: builds an install context from the
/// /key=value arguments and runs both setup actions' Install or Uninstall.
/// Usage: SetupHost install|uninstall /VisualizerDirectory=DIR /WelcomePage=PAGE /AllUsers=0|1
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 1 || (args[0] != "install" && args[0] != "uninstall"))
        {
            Console.Error.WriteLine("usage: SetupHost install|uninstall /VisualizerDirectory=DIR /WelcomePage=PAGE /AllUsers=0|1");
            return 2;
        }
        // Filled here rather than by InstallContext's own parser, which Mono's keeps the '/' in.
        var context = new InstallContext();
        for (int i = 1; i < args.Length; i++)
        {
            string[] pair = args[i].TrimStart('/', '-').Split(new[] { '=' }, 2);
            context.Parameters[pair[0]] = pair.Length > 1 ? pair[1] : "";
        }
        foreach (Installer installer in new Installer[] { new VisualizerInstaller(), new RegistrationInstaller() })
        {
            installer.Context = context;
            if (args[0] == "install")
                installer.Install(new Hashtable());
            else
                installer.Uninstall(null);
        }
        return 0;
    }
}
