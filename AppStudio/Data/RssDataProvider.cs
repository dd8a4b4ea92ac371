using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppStudio.Data
{
    /// <summary>
    /// Loads a page of posts as JSON, in the same way as ComDataProvider loads comments.
    /// </summary>
    public class RssDataProvider : SharpGIS.GZipWebClient
    {
        private Uri _uri;

        public RssDataProvider(string url)
        {
            this._uri = new Uri(url);
        }

        public async Task<IEnumerable<RssSchema>> Load()
        {
            string json = await DownloadStringTaskAsync(_uri);
            BaseRssReader reader = new RssReader();
            return reader.LoadFeed(json);
        }
    }
}
