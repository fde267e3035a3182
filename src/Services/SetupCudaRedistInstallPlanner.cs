using System;
using System.IO;

namespace OpenSoulSetup.Services
{
    /// <summary>
    /// Decides whether the confirm page offers the CUDA runtime and whether it starts checked.
    /// </summary>
    internal static class SetupCudaRedistInstallPlanner
    {
        /// <summary>
        /// Offered only when the runtime archive ships with the setup.
        /// </summary>
        public static bool ShouldOfferComponent(CudaRedistPayloadProvider provider)
        {
            return provider.IsAvailable;
        }

        /// <summary>
        /// Checked by default when the archive is there and an NVIDIA driver (nvcuda.dll) is
        /// installed.
        /// </summary>
        public static bool ResolveDefaultSelection(CudaRedistPayloadProvider provider)
        {
            return provider.IsAvailable
                   && File.Exists(Path.Combine(Environment.SystemDirectory, "nvcuda.dll"));
        }
    }
}
