using System;
using System.IO;

namespace OpenSoulSetup.Services
{
    /// <summary>
    /// The CUDA runtime archive shipped beside the setup.
    /// </summary>
    internal sealed class CudaRedistPayloadProvider
    {
        public string PayloadPath => Path.Combine(AppContext.BaseDirectory, "cuda_redist.zip");

        public bool IsAvailable => File.Exists(PayloadPath);
    }
}
