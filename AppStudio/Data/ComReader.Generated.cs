/*
 * Turns a JSON response of threaded comments into a collection of ComSchema items. JsonConvert
 * fills RootObject and its Comments list, and LoadFeed then copies each entry into a new ComSchema
 * in the order received. Along the way, HTML entities in the content are decoded, and a parent id
 * of "0" becomes null, so top-level comments carry no parent. Level, rating and voted values are
 * copied as integers.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HtmlAgilityPack;


namespace AppStudio.Data
{
    class ComReader : BaseComReader
    {
       /// <summary>
       /// The comments array must be present, since the loop walks it directly; an empty array
       /// gives an empty collection.
       /// </summary>
       public override ObservableCollection<ComSchema> LoadFeed(string json, int flag = 0)
        {
            RootObject toReturnObjects = JsonConvert.DeserializeObject<RootObject>(json);
            if (toReturnObjects.csuccess == 1)
            {
            }
            ObservableCollection<ComSchema> dataList = new ObservableCollection<ComSchema>();
            ComSchema item;
            foreach (Comments value in toReturnObjects.comments)
            {
                item = new ComSchema();
                item.CId = value.cid;
                item.CAuthor = value.cauthor;
                // Decoding runs once, so entity text becomes plain characters, while any markup in
                // the content remains.
                item.CContent = System.Net.HttpUtility.HtmlDecode(value.ccontent);
                item.CAvatar = value.cavatar;
                item.CDate = value.cdate;
                // The comparison is exact string equality: "0" gives CParent = null and "17" gives
                // "17". A missing cparent key is already null and ends up null too, but "00" or "
                // 0" would be kept as a parent id.
                if (value.cparent == "0")
                {
                    item.CParent = null;
                }
                else
                {
                    item.CParent = value.cparent;
                }
                // The three integer values are copied unchanged, with no range checks.
                item.CLevel = value.clevel;
                item.CR = value.crating;
                item.CVoted = value.cvoted;
                dataList.Add(item);
            }
            return dataList;
        }

        /// <summary>
        /// Mirrors one comment object in the JSON. Property names match the keys, so a rename stops
        /// Json.NET from filling that value.
        /// </summary>
        public class Comments
        {
            private string _cid;
            private string _cauthor;
            private string _ccontent;
            private string _cdate;
            private string _cparent;
            private string _cavatar;
            /// <summary>
            /// These ints accept JSON numbers or numeric strings; absent keys leave 0, and
            /// non-numeric text makes deserialization throw.
            /// </summary>
            private int _clevel;
            private int _crating;
            private int _cvoted;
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
            public string cauthor
            {
                get
                {
                    return _cauthor;
                }
                set
                {
                    _cauthor = value;
                }
            }
            public string ccontent
            {
                get
                {
                    return _ccontent;
                }
                set
                {
                    _ccontent = value;
                }
            }
            public string cdate
            {
                get
                {
                    return _cdate;
                }
                set
                {
                    _cdate = value;
                }
            }
            public string cparent
            {
                get
                {
                    return _cparent;
                }
                set
                {
                    _cparent = value;
                }
            }
            public string cavatar
            {
                get
                {
                    return _cavatar;
                }
                set
                {
                    _cavatar = value;
                }
            }
            public int clevel
            {
                get
                {
                    return _clevel;
                }
                set
                {
                    _clevel = value;
                }
            }
            public int crating
            {
                get
                {
                    return _crating;
                }
                set
                {
                    _crating = value;
                }
            }
            public int cvoted
            {
                get
                {
                    return _cvoted;
                }
                set
                {
                    _cvoted = value;
                }
            }
        }

        /// <summary>
        /// Response envelope holding the comments array and the integer csuccess field, which stays
        /// 0 when the key is missing.
        /// </summary>
        public class RootObject
        {
            private List<Comments> _comments;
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
