using System;
using System.IO;
using System.Linq;

namespace OpenSoulSetup.Core
{
    /// <summary>
    /// Checks a folder typed or chosen on the confirm page.
    /// </summary>
    internal static class SetupPathValidator
    {
        /// <summary>
        /// Fails for a blank path, invalid characters or a path that is not full, a missing drive
        /// and an existing file. Otherwise returns the full path, trimmed, without a trailing
        /// separator (a root keeps its own).
        /// </summary>
        public static SetupPathValidationResult Validate(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return SetupPathValidationResult.Fail(SetupStrings.PathEmpty);
            }

            var trimmed = path.Trim();
            string fullPath;
            try
            {
                var root = Path.GetPathRoot(trimmed) ?? "";
                var segments = trimmed.Substring(root.Length)
                    .Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                if (!Path.IsPathFullyQualified(trimmed)
                    || segments.Any(segment => segment.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0))
                {
                    return SetupPathValidationResult.Fail(SetupStrings.PathInvalid);
                }

                fullPath = Path.TrimEndingDirectorySeparator(Path.GetFullPath(trimmed));
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is PathTooLongException)
            {
                return SetupPathValidationResult.Fail(SetupStrings.PathInvalid);
            }

            if (!Directory.Exists(Path.GetPathRoot(fullPath)))
            {
                return SetupPathValidationResult.Fail(SetupStrings.PathRootMissing);
            }

            if (File.Exists(fullPath))
            {
                return SetupPathValidationResult.Fail(SetupStrings.PathIsFile);
            }

            return SetupPathValidationResult.Ok(fullPath);
        }
    }
}
