using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using OpenSoulSetup.Helpers;

namespace OpenSoulSetup.Controls
{
    /// <summary>
    /// Turns through the embedded banners LoopBanner0.png, LoopBanner1.png, ... in order.
    /// </summary>
    public partial class BannerCarousel : UserControl
    {
        private const string ResourcePrefix = "OpenSoulSetup.Resources.LoopBanner";

        private readonly List<ImageSource> _banners = new List<ImageSource>();
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(4) };
        private int _index;

        public BannerCarousel()
        {
            InitializeComponent();
            _timer.Tick += OnTick;
        }

        /// <summary>
        /// Shows the first banner and starts turning when there is more than one.
        /// </summary>
        public void Start()
        {
            if (_banners.Count == 0)
            {
                LoadBanners();
            }

            if (_banners.Count == 0)
            {
                return;
            }

            _index = 0;
            BannerImage.Source = _banners[0];
            if (_banners.Count > 1)
            {
                _timer.Start();
            }
        }

        public void Stop()
        {
            _timer.Stop();
        }

        /// <summary>
        /// Loads LoopBanner{n}.png for n = 0, 1, ... while the resource is present.
        /// </summary>
        private void LoadBanners()
        {
            var names = typeof(BannerCarousel).Assembly.GetManifestResourceNames();
            for (var n = 0; Array.IndexOf(names, ResourcePrefix + n + ".png") >= 0; n++)
            {
                _banners.Add(EmbeddedImageHelper.LoadFromEmbeddedResource(ResourcePrefix + n + ".png"));
            }
        }

        private void OnTick(object sender, EventArgs e)
        {
            _index = (_index + 1) % _banners.Count;
            BannerImage.Source = _banners[_index];
        }
    }
}
