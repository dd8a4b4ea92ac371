/*
 * Downloads the comment feed for one URL and parses it with ComReader into ComSchema items,
 * passing the flag 1 through. Load awaits DownloadAsync, which wraps a new WebClient's completion
 * event in a TaskCompletionSource, so network errors and cancellation come out of the await as
 * exceptions instead of as null. The nested Comments and RootObject types describe the JSON shape
 * as plain string and int properties, and nothing in this file reads them.
 */
using AppStudio;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Net;
using System.Threading.Tasks;
using System.Windows;

namespace AppStudio.Data
{
    /// <summary>
    /// Loads the comments of one article as JSON, in the same way as ComListDataProvider.
    /// </summary>
    public class ComDataProvider : SharpGIS.GZipWebClient
    {
        /// <summary>
        /// Set once by the constructor and reused by every Load call, so each call downloads the
        /// same address again.
        /// </summary>
        private Uri _uri;

        public ComDataProvider(string url)
        {
            // The Uri(string) constructor throws for a null, relative or malformed string, so a
            // bad address fails here rather than in Load.
            this._uri = new Uri(url);
        }

        public async Task<IEnumerable<ComSchema>> Load()
        {
            string json = await DownloadAsync(_uri);
            BaseComReader reader = null;
            if (json != null)
            {
                reader = new ComReader();
            }
            else
            {
                // Shows "no internet connection"; reader stays null, so the LoadFeed call below
                // throws.
                MessageBox.Show("Нет подключения к интернету");
            }
            // The meaning of the flag 1 is decided by the reader, not here.
            return reader.LoadFeed(json,1);

        }

        /// <summary>
        /// Turns the DownloadStringCompleted event into an awaitable Task; only the first Try* call
        /// takes effect.
        /// </summary>
        private Task<string> DownloadAsync(Uri url)
        {
            var taskCompletionSrc = new TaskCompletionSource<string>();

            // Each call creates its own client instead of using the inherited GZip client, so
            // overlapping Load calls share no download state.
            var client = new WebClient();
            // The handler is attached before DownloadStringAsync starts, so the completion event
            // cannot fire before anyone is listening.
            client.DownloadStringCompleted += (s, e) =>
            {
                // Error is checked first because reading e.Result on a failed or cancelled
                // download throws, so Result is read only in the last branch.
                if (e.Error != null)
                {
                    taskCompletionSrc.TrySetException(e.Error);
                }
                else if (e.Cancelled)
                {
                    taskCompletionSrc.TrySetCanceled();
                }
                else
                {
                    taskCompletionSrc.TrySetResult(e.Result);
                }
            };
            client.DownloadStringAsync(url);

            // The task is returned at once and finishes only when the completion event fires.
            return taskCompletionSrc.Task;
        }

        //JSON CLASS
        public class Comments
        {
            private string _cid;

            public string cid
            {
                get { return _cid; }
                set { _cid = value; }
            }


            private string _cauthor;

            public string cauthor
            {
                get { return _cauthor; }
                set { _cauthor = value; }
            }

            private string _ccontent;

            public string ccontent
            {
                get { return _ccontent; }
                set { _ccontent = value; }
            }

            private string _cdate;

            public string cdate
            {
                get { return _cdate; }
                set { _cdate = value; }
            }

            private string _cparent;

            public string cparent
            {
                get { return _cparent; }
                set { _cparent = value; }
            }

            private string _cavatar;

            public string cavatar
            {
                get { return _cavatar; }
                set { _cavatar = value; }
            }

            private int _clevel;

            public int clevel
            {
                get { return _clevel; }
                set { _clevel = value; }
            }

            private int _crating;

            public int crating
            {
                get { return _crating; }
                set { _crating = value; }
            }

            private int _cvoted;

            public int cvoted
            {
                get { return _cvoted; }
                set { _cvoted = value; }
            }

        }

        /// <summary>
        /// When Json.NET deserializes into this type, a missing field leaves comments null and
        /// csuccess at 0.
        /// </summary>
        public class RootObject
        {
            private List<Comments> _comments;

            public List<Comments> comments
            {
                get { return _comments; }
                set { _comments = value; }
            }

            private int _csuccess;

            public int csuccess
            {
                get { return _csuccess; }
                set { _csuccess = value; }
            }


        }
    }

}
