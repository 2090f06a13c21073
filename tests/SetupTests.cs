using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace NMath.Tests
{
    /// <summary>
    /// The setup actions, run by examples/SetupHost as the setup program runs them, with the home
    /// folder pointed at a scratch folder.
    /// </summary>
    public class SetupTests : IDisposable
    {
        readonly string home = Path.Combine(Path.GetTempPath(), "nmath-setup-" + Guid.NewGuid().ToString("N"));
        readonly string source;

        public SetupTests()
        {
            source = Path.Combine(home, "source");
            Directory.CreateDirectory(source);
            Directory.CreateDirectory(Path.Combine(home, "Visual Studio 2010", "Visualizers"));
            File.WriteAllText(Path.Combine(source, "NMathVisualizers_VS2008.dll"), "2008");
            File.WriteAllText(Path.Combine(source, "NMathVisualizers_VS2010.dll"), "2010");
        }

        public void Dispose()
        {
            Directory.Delete(home, true);
        }

        void Run(params string[] args)
        {
            var info = new ProcessStartInfo("mono", "SetupHost.exe \"" + string.Join("\" \"", args) + "\"")
            {
                UseShellExecute = false,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
            };
            info.EnvironmentVariables["HOME"] = home;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables.Remove("PROCESSOR_ARCHITEW6432");
            using (var p = Process.Start(info))
            {
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        string Installed(string version)
        {
            return Path.Combine(home, "Visual Studio " + version, "Visualizers", "NMathVisualizers_VS" + version + ".dll");
        }

        [Fact]
        public void InstallCopiesWhereTheFolderExistsAndStartsThePage()
        {
            string page = Path.Combine(home, "welcome.sh"), marker = Path.Combine(home, "welcome-opened");
            File.WriteAllText(page, "#!/bin/sh\ntouch '" + marker + "'\n");
            Process.Start("chmod", "+x '" + page + "'").WaitForExit();

            Run("install", "/VisualizerDirectory=" + source, "/WelcomePage=" + page, "/AllUsers=0");
            Assert.Equal("2010", File.ReadAllText(Installed("2010")));
            Assert.False(Directory.Exists(Path.Combine(home, "Visual Studio 2008")));
            for (int i = 0; i < 50 && !File.Exists(marker); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(marker));

            Run("uninstall");
            Assert.False(File.Exists(Installed("2010")));
        }

        [Fact]
        public void InstallWithoutVisualizerDirectoryCopiesNothing()
        {
            Run("install", "/WelcomePage=", "/AllUsers=0");
            Assert.Empty(Directory.GetFiles(Path.Combine(home, "Visual Studio 2010", "Visualizers")));
        }
    }
}
