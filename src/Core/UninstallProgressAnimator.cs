/*
 * Moves a displayed progress value toward a target at a fixed rate and reports each displayed
 * value through the callback on every tick of a dispatcher timer set to 16 ms. SetTarget clamps
 * the target to 0–100, ignores lower targets and starts the timer. The timer stops itself only
 * after reaching a target of 100; otherwise it keeps ticking until Stop is called.
 */
using System;
using System.Windows.Threading;

namespace OpenSoulSetup.Core
{
    /// <summary>
    /// Smoothly displays uninstall progress toward a target percentage.
    /// </summary>
    internal sealed class UninstallProgressAnimator
    {
        /// <summary>
        /// At a 16 ms tick this advances about 0.88 points (55 × 0.016).
        /// </summary>
        private const double CatchUpPercentPerSecond = 55.0;

        private readonly DispatcherTimer _timer;
        private readonly Action<double> _onDisplayed;
        private double _displayed;
        private double _target;
        private DateTime _lastTick = DateTime.UtcNow;

        public UninstallProgressAnimator(Action<double> onDisplayed)
        {
            _onDisplayed = onDisplayed;
            _timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(16)
            };
            _timer.Tick += OnTick;
        }

        public double Displayed
        {
            get { return _displayed; }
        }

        public bool HasReached(double percent)
        {
            // The 0.05 tolerance lets a value just under the target count as reached.
            return _displayed + 0.05 >= percent;
        }

        public void Start()
        {
            // Resetting the tick time on a restart keeps a long idle gap from producing one large
            // jump; a running timer keeps its tick time so repeated targets don't shrink each step.
            if (!_timer.IsEnabled)
            {
                _lastTick = DateTime.UtcNow;
                _timer.Start();
            }
        }

        public void Stop()
        {
            _timer.Stop();
        }

        public void SetTarget(double percent)
        {
            var clamped = Math.Max(0, Math.Min(100, percent));
            // A target below the current one is ignored, so progress never moves backward; for
            // example, with the target at 40, a call with 30 returns here.
            if (clamped + 0.0001 < _target)
            {
                return;
            }

            _target = clamped;
            Start();
        }

        private void OnTick(object sender, EventArgs e)
        {
            var now = DateTime.UtcNow;
            // The 1 ms floor keeps each step positive even if the clock has not advanced.
            var dt = Math.Max(0.001, (now - _lastTick).TotalSeconds);
            _lastTick = now;

            // Snaps the display to the target and still reports it on each tick.
            if (_displayed >= _target)
            {
                _displayed = _target;
                _onDisplayed(_displayed);
                if (_target >= 100)
                {
                    _timer.Stop();
                }
                return;
            }

            var step = CatchUpPercentPerSecond * dt;
            _displayed = Math.Min(_target, _displayed + step);
            _onDisplayed(_displayed);
        }
    }
}
