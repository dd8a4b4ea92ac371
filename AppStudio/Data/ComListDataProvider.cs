/*
 * Downloads a JSON string from the address given to the constructor and turns it into ClistSchema
 * items through a ComListReader. Load awaits DownloadAsync, which wraps the event-based WebClient
 * in a Task, then passes the text to the reader's LoadFeed. The nested Comments and RootObject
 * classes are plain property holders whose names match the keys of a comment-list JSON response,
 * with RootObject holding the list and an integer success field.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SharpGIS;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Net;
using System.Threading.Tasks;
using System.Windows;

namespace AppStudio.Data
{
    public class ComListDataProvider : GZipWebClient
    {
        private Uri _uri;
        public ComListDataProvider(string url)
        {
            // Parsing here, with no UriKind, means a relative or malformed address throws
            // UriFormatException when the provider is built rather than later in Load.
            this._uri = new Uri(url);
        }

        /// <summary>
        /// A failed or cancelled download faults the awaited task, so the exception is rethrown
        /// from this await and LoadFeed is not reached.
        /// </summary>
        public async Task<IEnumerable<ClistSchema>> Load()
        {
            string json = await DownloadAsync(_uri);
            BaseComListReader reader = null;
            if (json != null)
            {
                reader = new ComListReader();
            }
            else
            {
                MessageBox.Show("Нет подключения к интернету");
            }
            return reader.LoadFeed(json);

        }

        /// <summary>
        /// Adapts the event-based DownloadStringAsync to a Task. The completion handler settles the
        /// task once, checking Error before Cancelled, so a request that both errored and was
        /// cancelled reports the error.
        /// </summary>
        private Task<string> DownloadAsync(Uri url)
        {
            var taskCompletionSrc = new TaskCompletionSource<string>();

            // A new WebClient per call keeps handler subscriptions from piling up on a shared
            // client across repeated loads.
            var client = new WebClient();
            client.DownloadStringCompleted += (s, e) =>
            {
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
            // Returns at once; the handler above completes the task later, when the response
            // arrives.
            client.DownloadStringAsync(url);

            return taskCompletionSrc.Task;
        }


        //JSON CLASS
        public class Comments
        {
            /// <summary>
            /// Each property only wraps its backing field, so a JSON deserializer can fill it by
            /// matching property names to keys exactly as written.
            /// </summary>
            private string _pid;

            public string pid
            {
                get { return _pid; }
                set { _pid = value; }
            }

            private string _ptitle;

            public string ptitle
            {
                get { return _ptitle; }
                set { _ptitle = value; }
            }

            private string _cid;

            public string cid
            {
                get { return _cid; }
                set { _cid = value; }
            }


            private string _comauthor;

            public string comauthor
            {
                get { return _comauthor; }
                set { _comauthor = value; }
            }

            private string _comcontent;

            public string comcontent
            {
                get { return _comcontent; }
                set { _comcontent = value; }
            }

            private string _comdate;

            public string comdate
            {
                get { return _comdate; }
                set { _comdate = value; }
            }

            private string _comavatar;

            public string comavatar
            {
                get { return _comavatar; }
                set { _comavatar = value; }
            }

            private string _itemtype;

            public string itemtype
            {
                get { return _itemtype; }
                set { _itemtype = value; }
            }

            private int _compage;

            public int compage
            {
                get { return _compage; }
                set { _compage = value; }
            }


        }

        /// <summary>
        /// Top-level shape of the response: the comments array plus the csuccess integer.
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
