using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;

[RunInstaller(true)]
public class RegistrationInstaller : Installer
{
    public override void Install(IDictionary stateSaver)
    {
        try
        {
            bool isX64 = !String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"));
            bool allUsers = Context.Parameters["AllUsers"] == "1";

            if (isX64 && allUsers)
            {
                Process.Start("IEXPLORE.EXE", Context.Parameters["WelcomePage"]);
            }
            else
            {
                Process.Start(Context.Parameters["WelcomePage"]);
            }
        }
        catch (Exception)
        {
        }
    }
}
