/*
 * Copies two debugger visualizer DLLs from a folder named by an installer parameter into the
 * per-user and Program Files visualizer folders of two Visual Studio versions, and deletes them
 * from those folders on uninstall. Install stores the parameter in a static field that
 * InstallVisualizer reads as its source folder. Errors after the base call are swallowed, so a
 * missing folder or file is skipped without failing setup.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;

/// <summary>
/// RunInstaller(true) lets installer tools find and run this class.
/// </summary>
[RunInstaller(true)]
public class VisualizerInstaller : Installer
{
    private static string VisualizerName_2008 = "NMathVisualizers_VS2008.dll";
    private static string VisualizerName_2010 = "NMathVisualizers_VS2010.dll";

    /// <summary>
    /// Set only by Install; Uninstall never reads it.
    /// </summary>
    private static string VisualizerDirectory = null;

    public override void Install(IDictionary savedState)
    {
        base.Install(savedState);
        try
        {
            // Null when the parameter was not passed, and then no copy is attempted.
            VisualizerDirectory = this.Context.Parameters["VisualizerDirectory"];

            if (VisualizerDirectory != null)
            {
                InstallVisualizer(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar + "Visual Studio 2008\\Visualizers", VisualizerName_2008);
                InstallVisualizer(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar + "Visual Studio 2010\\Visualizers", VisualizerName_2010);

                InstallVisualizer(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + Path.DirectorySeparatorChar + "Microsoft Visual Studio 9.0\\Common7\\Packages\\Debugger\\Visualizers", VisualizerName_2008);
                InstallVisualizer(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + Path.DirectorySeparatorChar + "Microsoft Visual Studio 10.0\\Common7\\Packages\\Debugger\\Visualizers", VisualizerName_2010);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Targets the same four paths as Install whether or not the copies were made.
    /// </summary>
    public override void Uninstall(IDictionary savedState)
    {
        base.Uninstall(savedState);
        try
        {
            DeleteVisualizer(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar + "Visual Studio 2008\\Visualizers", VisualizerName_2008);
            DeleteVisualizer(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar + "Visual Studio 2010\\Visualizers", VisualizerName_2010);

            DeleteVisualizer(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + Path.DirectorySeparatorChar + "Microsoft Visual Studio 9.0\\Common7\\Packages\\Debugger\\Visualizers", VisualizerName_2008);
            DeleteVisualizer(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + Path.DirectorySeparatorChar + "Microsoft Visual Studio 10.0\\Common7\\Packages\\Debugger\\Visualizers", VisualizerName_2010);
        }
        catch (Exception)
        {
        }
    }

    private void InstallVisualizer(string path, string filename)
    {
        try
        {
            string src, dest;
            // A source folder of D:\setup gives D:\setup\NMathVisualizers_VS2008.dll.
            src = VisualizerDirectory + Path.DirectorySeparatorChar + filename;
            dest = path + Path.DirectorySeparatorChar + filename;

            // Overwrites an existing copy; a missing destination folder makes Copy throw, so that
            // Visual Studio version is skipped.
            File.Copy(src, dest, true);
        }
        catch (Exception)
        {
        }
    }

    private void DeleteVisualizer(string path, string filename)
    {
        try
        {
            // Any error here, such as access denied, is ignored.
            File.Delete(path + Path.DirectorySeparatorChar + filename);
        }
        catch (Exception)
        {
        }
    }
}
