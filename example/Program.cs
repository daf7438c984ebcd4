// Stands in for Windows Installer: runs ISketchInstaller as the setup's custom action, or its removal with /u.
using System;
using System.Collections;
using System.Configuration.Install;
using Ias.ISketchInstallerHelper;

class Program
{
    static int Main(string[] args)
    {
        var installer = new ISketchInstaller { Context = new InstallContext() };
        installer.Context.Parameters["targetdir"] = args[args.Length - 1];
        var savedState = new Hashtable();
        if (args[0] == "/u")
        {
            installer.Uninstall(savedState);
            return 0;
        }
        try
        {
            installer.Install(savedState);
            installer.Commit(savedState);
        }
        catch (Exception e)
        {
            installer.Rollback(savedState);
            Console.Error.WriteLine(e.Message);
            return 1;
        }
        return 0;
    }
}
