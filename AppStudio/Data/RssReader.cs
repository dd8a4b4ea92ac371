/*
 * Deserializes the JSON for one page of posts into a RootObject and copies each entry of its posts
 * list into a new RssSchema, field by field. RssDataProvider.Load passes the downloaded text here
 * and returns the collection this method builds.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace AppStudio.Data
{
    /// <summary>
    /// Turns the server's JSON for a page of posts into RssSchema items, keeping the order in which they
    /// arrive (newest first). The post id is also the item's Id.
    /// </summary>
    public class RssReader : BaseRssReader
    {
        public override ObservableCollection<RssSchema> LoadFeed(string json)
        {
            RootObject toReturnObjects = JsonConvert.DeserializeObject<RootObject>(json);
            ObservableCollection<RssSchema> dataList = new ObservableCollection<RssSchema>();
            // The posts array must be present. Without it, posts stays null and this loop throws;
            // an empty array gives an empty collection.
            foreach (Posts value in toReturnObjects.posts)
            {
                // pid fills both Id and PId, so for items built here the base class's Id and the
                // post id hold the same text.
                dataList.Add(new RssSchema
                {
                    Id = value.pid,
                    PId = value.pid,
                    Title = value.title,
                    Teaser = value.teaser,
                    Content = value.content,
                    PermaLink = value.permalink,
                    ImageUrl = value.image,
                    ComNumber = value.comnum,
                    PDay = value.pday,
                    PMonth = value.pmonth,
                    Date = value.date,
                    Cats = value.cats
                });
            }
            return dataList;
        }

        /// <summary>
        /// The property names are lower case to match the JSON keys that Json.NET maps onto them.
        /// Every value is kept as text, including counts, days and months.
        /// </summary>
        public class Posts
        {
            public string pid { get; set; }
            public string title { get; set; }
            public string teaser { get; set; }
            public string content { get; set; }
            public string permalink { get; set; }
            public string image { get; set; }
            public string comnum { get; set; }
            public string pday { get; set; }
            public string pmonth { get; set; }
            public string date { get; set; }
            public string cats { get; set; }
        }

        public class RootObject
        {
            public List<Posts> posts { get; set; }
            public int psuccess { get; set; }
        }
    }
}
