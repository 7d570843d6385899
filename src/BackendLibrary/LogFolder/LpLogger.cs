/*
 * Logging front door. Write formats one line to stderr and, once LpBackend.Instance exists, also
 * stores it as a Log in the chosen LogCacheBoxes. Errors, warnings and the three task events go to
 * CachedLogs, while info and debug go to CachedDebugLogs. Failed tasks are stored at level E and
 * started or completed ones at I.
 */
using System;
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.LogFolder
{
    /// <summary>
    /// Writes every line to stderr and, once LpBackend is initialized, into the log boxes: errors,
    /// warnings and task events to CachedLogs, the rest to CachedDebugLogs.
    /// </summary>
    public static class LpLogger
    {
        public static LogCacheBoxes CachedLogs { get; } = new LogCacheBoxes("main");

        public static LogCacheBoxes CachedDebugLogs { get; } = new LogCacheBoxes("debug");

        public static void LOG_E(string message, Exception e = null, string tag = null)
        {
            Write("E", message, e, tag, CachedLogs);
        }

        public static void LOG_W(string message, Exception e = null, string tag = null)
        {
            Write("W", message, e, tag, CachedLogs);
        }

        public static void LOG_I(string message, Exception e = null, string tag = null)
        {
            Write("I", message, e, tag, CachedDebugLogs);
        }

        public static void LOG_D(string message, Exception e = null, string tag = null)
        {
            Write("D", message, e, tag, CachedDebugLogs);
        }

        public static void TaskWasStarted(string taskName, long startMs)
        {
            Write("I", "Task started at " + startMs, null, taskName, CachedLogs);
        }

        public static void TaskWasCompleted(string taskName, long endMs, long durationMs)
        {
            // Gives, for example, "Task completed at 1000 in 250 ms" with the task name as the
            // tag.
            Write("I", "Task completed at " + endMs + " in " + durationMs + " ms", null, taskName, CachedLogs);
        }

        public static void TaskWasFailed(string taskName, long endMs, long durationMs)
        {
            Write("E", "Task failed at " + endMs + " in " + durationMs + " ms", null, taskName, CachedLogs);
        }

        private static void Write(string level, string message, Exception e, string tag, LogCacheBoxes boxes)
        {
            if (e != null)
            {
                // The exception text, including its stack trace, goes on a new line after the
                // message.
                message += "\n" + e;
            }
            DateTime now = LpDateTime.Now;
            // An untagged error prints as "12:30:05.123 E/Lp: text", while the cached copy stores
            // an empty tag instead of "Lp".
            Console.Error.WriteLine(now.ToString("HH:mm:ss.fff") + " " + level + "/" + (tag ?? "Lp") + ": " + message);
            // Caching needs LpBackend.Instance, because CacheFile builds paths from its
            // PlatformConfiguration; before Initialize, lines reach stderr only.
            if (LpBackend.Instance == null)
            {
                return;
            }
            try
            {
                boxes.Add(new Log
                {
                    Level = level,
                    Timestamp = LpDateTime.DateTimeTotalMillis(now),
                    Tag = tag ?? "",
                    Message = message,
                    ClientId = Engine.Instance.Model?.ClientId
                });
            }
            catch (Exception exception)
            {
                // A failure to cache goes straight to Console.Error rather than through Write, so
                // it cannot re-enter the log boxes.
                Console.Error.WriteLine("Can't cache log: " + exception.Message);
            }
        }
    }
}
