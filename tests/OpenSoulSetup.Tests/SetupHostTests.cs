using System;
using System.Diagnostics;
using System.IO;
using OpenSoulSetup.Core;
using OpenSoulSetup.Services;
using Xunit;

namespace OpenSoulSetup.Tests
{
    /// <summary>
    /// What the setup reads and writes outside the install folder: processes, the state file and
    /// its own resources.
    /// </summary>
    public class SetupHostTests
    {
        [Fact]
        public void MarkFailed_WritesStateFileWithMessage()
        {
            var dataHome = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            try
            {
                SetupStateStore.MarkFailed("Installation was canceled.", "/opt/OpenSoul", null);

                var state = File.ReadAllText(Path.Combine(dataHome, "OpenSoul", "setup-state.json"));
                Assert.Contains("\"state\":\"failed\"", state);
                Assert.Contains("Installation was canceled.", state);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", previous);
                Directory.Delete(dataHome, true);
            }
        }

        [Fact]
        public void IsRunning_SeesProcessNamedOpenSoulOnly()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var fakeApp = Path.Combine(folder, SetupConstants.ProductName);
            File.Copy("/bin/sleep", fakeApp);
            Assert.False(MainAppProcessService.IsRunning());

            using var process = Process.Start(fakeApp, "30");
            try
            {
                Assert.True(MainAppProcessService.IsRunning());
            }
            finally
            {
                process.Kill();
                process.WaitForExit();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Banner_IsEmbeddedUnderItsResourceName()
        {
            var names = typeof(SetupConstants).Assembly.GetManifestResourceNames();

            Assert.Contains("OpenSoulSetup.Resources.LoopBanner0.png", names);
        }
    }
}
