using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using OpenSoulSetup.Core;

namespace OpenSoulSetup.Services
{
    /// <summary>
    /// Downloads the product package and installs it into the chosen folder.
    /// </summary>
    internal sealed class SetupInstallPipeline
    {
        /// <summary>
        /// Share of the progress bar taken by the download; installing fills the rest.
        /// </summary>
        private const double DownloadPercent = 80.0;

        private static readonly HttpClient Http = new HttpClient();

        /// <summary>
        /// A blank packageUrl falls back to SetupConstants.PackageUrl. The ui is called on the
        /// caller's thread; blocking work runs on the thread pool.
        /// </summary>
        public async Task RunAsync(string installPath, SetupInstallOptions options, ISetupInstallUi ui, CancellationToken token, string packageUrl)
        {
            var url = string.IsNullOrWhiteSpace(packageUrl) ? SetupConstants.PackageUrl : packageUrl.Trim();
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new InvalidOperationException($"No package address is set. Set {SetupConstants.PackageUrlVariable} to the address of the {SetupConstants.ProductName} package.");
            }

            var packageFile = Path.Combine(Path.GetTempPath(), $"{SetupConstants.ProductName}-{Guid.NewGuid():N}.zip");
            try
            {
                ui.SetStatus(SetupStrings.Downloading);
                ui.SetProgress(0);
                SetupInstallTrace.Write($"Downloading {url}");
                await DownloadAsync(url, packageFile, ui, token);

                ui.SetStatus(SetupStrings.Installing);
                var installDirectory = SetupConstants.EnsureProductInstallDirectory(installPath, true);
                SetupInstallTrace.Write($"Extracting the package into {installDirectory}");
                await Task.Run(() => ZipFile.ExtractToDirectory(packageFile, installDirectory, true), token);

                if (options.InstallCudaRedist)
                {
                    var cudaArchive = new CudaRedistPayloadProvider().PayloadPath;
                    SetupInstallTrace.Write($"Extracting the CUDA runtime {cudaArchive}");
                    await Task.Run(() => ZipFile.ExtractToDirectory(cudaArchive, installDirectory, true), token);
                }

                ui.SetProgress(100);
                SetupInstallTrace.Write("Install finished");
            }
            catch (Exception ex)
            {
                SetupInstallTrace.Write($"Install stopped: {ex.Message}");
                throw;
            }
            finally
            {
                File.Delete(packageFile);
            }
        }

        /// <summary>
        /// Streams the package to a file, moving the progress from 0 to 80 by bytes received.
        /// </summary>
        private static async Task DownloadAsync(string url, string packageFile, ISetupInstallUi ui, CancellationToken token)
        {
            using var response = await Http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token);
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException($"The package download failed: HTTP {(int)response.StatusCode} {response.ReasonPhrase}.", null, response.StatusCode);
            }

            var total = response.Content.Headers.ContentLength;
            long received = 0;
            using (var source = await response.Content.ReadAsStreamAsync(token))
            using (var target = File.Create(packageFile))
            {
                var buffer = new byte[81920];
                int read;
                while ((read = await source.ReadAsync(buffer, token)) > 0)
                {
                    await target.WriteAsync(buffer.AsMemory(0, read), token);
                    received += read;
                    if (total > 0)
                    {
                        ui.SetProgress(received * DownloadPercent / total.Value);
                    }
                }
            }

            ui.SetProgress(DownloadPercent);
            SetupInstallTrace.Write($"Downloaded {received} bytes");
        }
    }
}
