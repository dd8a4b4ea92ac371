/*
 * Turns a JSON comment-list response into an observable collection of ClistSchema items.
 * JsonConvert first fills the nested RootObject and Comments classes, whose property names match
 * the JSON keys. LoadFeed then copies each Comments entry into a new ClistSchema, keeping the
 * order in which the server listed them. Only the content field is changed on the way: its HTML
 * entities are decoded, and every other value is copied as received.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows;


namespace AppStudio.Data
{
    public class ComListReader : BaseComListReader
    {
        /// <summary>
        /// The JSON must contain a comments array, since the loop walks it directly; an empty array
        /// yields an empty collection rather than null.
        /// </summary>
        public override ObservableCollection<ClistSchema> LoadFeed(string json)
        {
            RootObject toReturnObjects = JsonConvert.DeserializeObject<RootObject>(json);
            if (toReturnObjects.csuccess == 1)
            {
            }
            ObservableCollection<ClistSchema> dataList = new ObservableCollection<ClistSchema>();
            // A fresh ClistSchema is created on each pass, so the single variable never makes two
            // list entries share one object.
            ClistSchema item;
            foreach (Comments value in toReturnObjects.comments)
            {
                item = new ClistSchema();
                item.PostId = value.pid;
                item.PostTitle = value.ptitle;
                item.ComId = value.cid;
                item.ComAuthor = value.comauthor;
                // The server sends entity-encoded text, so it is decoded here. For example,
                // "&amp;lt;b&amp;gt;" becomes "<b>". Tags themselves are not stripped.
                item.ComContent = System.Net.HttpUtility.HtmlDecode(value.comcontent);
                // Avatar, date and type strings pass through untouched; any formatting or parsing
                // of them happens wherever ClistSchema is consumed.
                item.ComAvatar = value.comavatar;
                item.ComDate = value.comdate;
                item.IType = value.itemtype;
                // ComPage receives an int; if the key is absent from the JSON, Json.NET leaves the
                // default of 0.
                item.ComPage = value.compage;
                dataList.Add(item);
            }
            return dataList;
        }

        /// <summary>
        /// Mirrors one comment object in the JSON. Json.NET maps keys to these properties by name,
        /// ignoring case, so renaming a property silently drops its value.
        /// </summary>
        public class Comments
        {
            private string _pid;
            private string _ptitle;
            private string _cid;
            private string _comauthor;
            private string _comcontent;
            private string _comdate;
            private string _comavatar;
            private string _itemtype;
            /// <summary>
            /// Json.NET fills this int from a JSON number or a numeric string such as "3"; a
            /// non-numeric string makes deserialization throw.
            /// </summary>
            private int _compage;
            public string pid
            {
                get
                {
                    return _pid;
                }
                set
                {
                    _pid = value;
                }
            }
            public string ptitle
            {
                get
                {
                    return _ptitle;
                }
                set
                {
                    _ptitle = value;
                }
            }
            public string cid
            {
                get
                {
                    return _cid;
                }
                set
                {
                    _cid = value;
                }
            }
            public string comauthor
            {
                get
                {
                    return _comauthor;
                }
                set
                {
                    _comauthor = value;
                }
            }
            public string comcontent
            {
                get
                {
                    return _comcontent;
                }
                set
                {
                    _comcontent = value;
                }
            }
            public string comdate
            {
                get
                {
                    return _comdate;
                }
                set
                {
                    _comdate = value;
                }
            }
            public string comavatar
            {
                get
                {
                    return _comavatar;
                }
                set
                {
                    _comavatar = value;
                }
            }
            public string itemtype
            {
                get
                {
                    return _itemtype;
                }
                set
                {
                    _itemtype = value;
                }
            }
            public int compage
            {
                get
                {
                    return _compage;
                }
                set
                {
                    _compage = value;
                }
            }
        }

        /// <summary>
        /// Top-level envelope of the response: the comments array plus the integer csuccess field.
        /// </summary>
        public class RootObject
        {
            private List<Comments> _comments;
            /// <summary>
            /// Stays 0 when the response has no csuccess key.
            /// </summary>
            private int _csuccess;
            public List<Comments> comments
            {
                get
                {
                    return _comments;
                }
                set
                {
                    _comments = value;
                }
            }
            public int csuccess
            {
                get
                {
                    return _csuccess;
                }
                set
                {
                    _csuccess = value;
                }
            }
        }
    }
}
