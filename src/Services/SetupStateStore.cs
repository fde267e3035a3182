using System;
using System.IO;
using System.Text.Json;
using OpenSoulSetup.Core;

namespace OpenSoulSetup.Services
{
    /// <summary>
    /// Records the setup's outcome in LocalApplicationData/OpenSoul/setup-state.json.
    /// </summary>
    internal static class SetupStateStore
    {
        public static void MarkFailed(string message, string installDirectory, Exception? error)
        {
            var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), SetupConstants.ProductName);
            Directory.CreateDirectory(directory);
            var state = new
            {
                state = "failed",
                message,
                installDirectory,
                error = error?.Message,
                timeUtc = DateTime.UtcNow
            };
            File.WriteAllText(Path.Combine(directory, "setup-state.json"), JsonSerializer.Serialize(state));
        }
    }
}
