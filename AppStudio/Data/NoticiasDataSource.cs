/*
 * Reads a Bing search RSS feed and maps each feed item into a BingSchema, caching the mapped
 * sequence until Refresh clears it.
 */
using AppStudio.DataProviders;
using AppStudio.DataProviders.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AppStudio.Data
{
    public class NoticiasDataSource : IDataSource<BingSchema>
    {
		const string _url = @"http://www.bing.com/search?q=Empresa+Ejemplo loc:mx&format=rss";
		IEnumerable<BingSchema> _data;

		public async Task<IEnumerable<BingSchema>> LoadData()
        {
            if (_data != null)
                return _data;          

			try
			{
				var schemaProvider = new RssDataProvider(_url);

				var rssdata = await schemaProvider.Load();

				// Select is lazy, so this mapping runs each time the cached sequence is enumerated
				// rather than here; each item's feed URL becomes its link.
				_data = rssdata.Select(r => new BingSchema()
				{
					Title = r.Title,
					Summary = r.Summary,
					Link = r.FeedUrl,
					Published = r.PublishDate
				});
			}
			catch (Exception ex)
			{
				// The error is logged and null is returned.
				AppLogs.WriteError("NoticiasDataSourceDataSource.LoadData", ex.ToString());
			}
            return _data;
        }

        public async Task<IEnumerable<BingSchema>> Refresh()
        {
            _data = null;
            return await LoadData();
        }

    }
}
