using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using OpenSoulSetup.Core;
using OpenSoulSetup.Services;
using Xunit;

namespace OpenSoulSetup.Tests
{
    /// <summary>
    /// The install job against a package served on 127.0.0.1, and the CUDA option. The tests of
    /// this class run one at a time, so cuda_redist.zip beside the assembly is theirs alone.
    /// </summary>
    public class SetupInstallPipelineTests : IDisposable
    {
        private readonly string _installParent = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string _cudaArchive = new CudaRedistPayloadProvider().PayloadPath;

        public void Dispose()
        {
            File.Delete(_cudaArchive);
            if (Directory.Exists(_installParent))
            {
                Directory.Delete(_installParent, true);
            }
        }

        [Fact]
        public async Task RunAsync_InstallsServedPackage()
        {
            using var server = new PackageServer(Zip("OpenSoul.exe", "data/readme.txt"));
            var ui = new RecordingUi();

            await new SetupInstallPipeline().RunAsync(_installParent, new SetupInstallOptions(), ui, CancellationToken.None, server.PackageUrl);

            var installed = Path.Combine(_installParent, "OpenSoul");
            Assert.True(File.Exists(Path.Combine(installed, "OpenSoul.exe")));
            Assert.True(File.Exists(Path.Combine(installed, "data", "readme.txt")));
            Assert.Equal(new[] { SetupStrings.Downloading, SetupStrings.Installing }, ui.Statuses);
            Assert.Equal(100, ui.Progress[^1]);
            Assert.Contains(SetupInstallTrace.Lines, line => line.Contains(server.PackageUrl));
        }

        [Fact]
        public async Task CudaRuntime_OfferedOnlyWithPayload_AndExtractedWhenChosen()
        {
            var provider = new CudaRedistPayloadProvider();
            Assert.False(SetupCudaRedistInstallPlanner.ShouldOfferComponent(provider));

            File.WriteAllBytes(_cudaArchive, Zip("cudart64.dll"));
            Assert.True(SetupCudaRedistInstallPlanner.ShouldOfferComponent(provider));

            using var server = new PackageServer(Zip("OpenSoul.exe"));
            var options = new SetupInstallOptions { InstallCudaRedist = true };
            await new SetupInstallPipeline().RunAsync(_installParent, options, new RecordingUi(), CancellationToken.None, server.PackageUrl);

            Assert.True(File.Exists(Path.Combine(_installParent, "OpenSoul", "cudart64.dll")));
        }

        [Fact]
        public async Task RunAsync_MissingPackage_FailsWithStatus()
        {
            using var server = new PackageServer(Zip("OpenSoul.exe"));

            var error = await Assert.ThrowsAsync<HttpRequestException>(() => new SetupInstallPipeline().RunAsync(
                _installParent, new SetupInstallOptions(), new RecordingUi(), CancellationToken.None, server.PackageUrl + ".missing"));

            Assert.Contains("404", error.Message);
            Assert.False(Directory.Exists(_installParent));
        }

        [Fact]
        public async Task RunAsync_CancelledToken_Throws()
        {
            using var server = new PackageServer(Zip("OpenSoul.exe"));

            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => new SetupInstallPipeline().RunAsync(
                _installParent, new SetupInstallOptions(), new RecordingUi(), new CancellationToken(true), server.PackageUrl));
        }

        [Fact]
        public async Task RunAsync_WithoutPackageAddress_FailsReadably()
        {
            Environment.SetEnvironmentVariable("OPENSOUL_PACKAGE_URL", null);

            var error = await Assert.ThrowsAsync<InvalidOperationException>(() => new SetupInstallPipeline().RunAsync(
                _installParent, new SetupInstallOptions(), new RecordingUi(), CancellationToken.None, ""));

            Assert.Contains("OPENSOUL_PACKAGE_URL", error.Message);
        }

        private static byte[] Zip(params string[] entryNames)
        {
            using var buffer = new MemoryStream();
            using (var archive = new ZipArchive(buffer, ZipArchiveMode.Create))
            {
                foreach (var name in entryNames)
                {
                    using var writer = new StreamWriter(archive.CreateEntry(name).Open());
                    writer.Write(name);
                }
            }

            return buffer.ToArray();
        }

        private sealed class RecordingUi : ISetupInstallUi
        {
            public List<string> Statuses { get; } = new List<string>();

            public List<double> Progress { get; } = new List<double>();

            public void SetProgress(double percent)
            {
                Progress.Add(percent);
            }

            public void SetStatus(string text)
            {
                Statuses.Add(text);
            }
        }

        /// <summary>
        /// Serves one zip at /OpenSoul.zip on a free 127.0.0.1 port; any other path is 404.
        /// </summary>
        private sealed class PackageServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();

            public PackageServer(byte[] package)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                PackageUrl = $"http://127.0.0.1:{port}/OpenSoul.zip";
                _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                _listener.Start();
                _ = Task.Run(() => ServeAsync(package));
            }

            public string PackageUrl { get; }

            public void Dispose()
            {
                _listener.Close();
            }

            private async Task ServeAsync(byte[] package)
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await _listener.GetContextAsync();
                    }
                    catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException)
                    {
                        return;
                    }

                    if (context.Request.Url.AbsolutePath == "/OpenSoul.zip")
                    {
                        context.Response.ContentLength64 = package.Length;
                        await context.Response.OutputStream.WriteAsync(package);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }

                    context.Response.Close();
                }
            }
        }
    }
}
