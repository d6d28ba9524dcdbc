/*
 * Wraps a threading timer so that a callback runs on a thread-pool thread after the interval,
 * either once or again every interval, until Dispose stops it. Any exception the callback throws
 * is logged inside the tick and does not escape the timer thread.
 */
using System;

namespace TELLALIX.Mobile.Core.Utility
{
    /// <summary>
    /// Calls back after each interval, once or until disposed. It starts when created.
    /// </summary>
    public class Timer : IDisposable
    {
        private readonly Action _callback;
        private readonly System.Threading.Timer _timer;

        public Timer(Action callback, TimeSpan interval, bool repeat)
        {
            _callback = callback;
            // Passing InfiniteTimeSpan as the period makes the timer fire just once, after the
            // first interval.
            _timer = new System.Threading.Timer(OnTick, null, interval, repeat ? interval : System.Threading.Timeout.InfiniteTimeSpan);
        }

        private void OnTick(object state)
        {
            try
            {
                _callback();
            }
            catch (Exception ex)
            {
                Extensions.LogExtensions.Log(ex);
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
