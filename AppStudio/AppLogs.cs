using System;
using System.Diagnostics;

namespace AppStudio
{
    /// <summary>
    /// Writes the app's errors and notes to the debug output, each under a tag that names where it happened.
    /// </summary>
    public static class AppLogs
    {
        public static void WriteError(string tag, string message)
        {
            Debug.WriteLine("ERROR [" + tag + "] " + message);
        }

        public static void WriteError(string tag, Exception exception)
        {
            WriteError(tag, exception.ToString());
        }

        public static void WriteInfo(string tag, string message)
        {
            Debug.WriteLine("INFO [" + tag + "] " + message);
        }
    }
}
