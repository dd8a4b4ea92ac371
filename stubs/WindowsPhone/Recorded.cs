// Part of the phone stand-in: what the phone would show the user outside the app's pages (message boxes,
// toasts, launchers, the lock screen, speech) is recorded here, one line each, and printed.
using System;
using System.Collections.Generic;

namespace WindowsPhone
{
    public static class Recorded
    {
        /// <summary>Every line recorded, oldest first, e.g. "WebBrowserTask http://news.example/".</summary>
        public static readonly List<string> Log = new List<string>();

        public static void Add(string what, string detail)
        {
            lock (Log) { Log.Add(what + " " + detail); }
            Console.WriteLine("[" + what + "] " + detail);
        }
    }
}
