using System.IO;
using OpenSoulSetup.Core;
using Xunit;

namespace OpenSoulSetup.Tests
{
    /// <summary>
    /// The confirm page's folder rules and the launch path.
    /// </summary>
    public class SetupFolderTests
    {
        [Fact]
        public void Validate_RejectsBlankRelativeAndExistingFile()
        {
            var file = Path.GetTempFileName();
            try
            {
                Assert.Equal(SetupStrings.PathEmpty, SetupPathValidator.Validate("  ").DisplayError);
                Assert.Equal(SetupStrings.PathInvalid, SetupPathValidator.Validate("apps/OpenSoul").DisplayError);
                Assert.Equal(SetupStrings.PathIsFile, SetupPathValidator.Validate(file).DisplayError);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Validate_GoodFolder_IsTrimmedWithoutTrailingSeparator()
        {
            var folder = Path.Combine(Path.GetTempPath(), "apps");

            var result = SetupPathValidator.Validate("  " + folder + Path.DirectorySeparatorChar + " ");

            Assert.True(result.IsValid);
            Assert.Equal(folder, result.NormalizedPath);
        }

        [Fact]
        public void EnsureProductInstallDirectory_AppendsProductFolderOnce_AndCreatesOnRequest()
        {
            var parent = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var product = Path.Combine(parent, "OpenSoul");
            var otherCase = Path.Combine(parent, "opensoul");

            Assert.Equal(product, SetupConstants.EnsureProductInstallDirectory(parent, false));
            Assert.Equal(otherCase, SetupConstants.EnsureProductInstallDirectory(otherCase + Path.DirectorySeparatorChar, false));
            Assert.False(Directory.Exists(product));

            Assert.Equal(product, SetupConstants.EnsureProductInstallDirectory(parent, true));
            Assert.True(Directory.Exists(product));
            Directory.Delete(parent, true);
        }

        [Fact]
        public void TryResolveMainExe_FindsExeInFolder_AndRefusesBlank()
        {
            var folder = Path.Combine(Path.GetTempPath(), "OpenSoul");

            Assert.False(SetupConstants.TryResolveMainExe(" ", out _, out _));
            Assert.True(SetupConstants.TryResolveMainExe(folder, out var exe, out var workingDirectory));
            Assert.Equal(Path.Combine(folder, "OpenSoul.exe"), exe);
            Assert.Equal(folder, workingDirectory);
        }
    }
}
