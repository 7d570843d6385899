using System.Diagnostics;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.BlackboxFolder
{
    /// <summary>
    /// A named stopwatch: Stop logs the time since Start with the label; a Stop without a Start
    /// logs nothing.
    /// </summary>
    public class LpTracker
    {
        private readonly string _label;
        private readonly Stopwatch _stopwatch = new Stopwatch();

        public LpTracker(string label)
        {
            _label = label;
        }

        public void Start()
        {
            _stopwatch.Restart();
        }

        public void Stop()
        {
            if (_stopwatch.IsRunning)
            {
                _stopwatch.Stop();
                LpLogger.LOG_I(_label + ": " + _stopwatch.ElapsedMilliseconds + " ms");
            }
        }
    }
}
