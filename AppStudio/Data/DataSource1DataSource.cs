/*
 * Loads RssSchema items through RssDataProvider from a fixed address and caches them. Later
 * LoadData calls reuse the cache, and Refresh clears it and restores the address before reloading.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppStudio.Data;

namespace AppStudio.Data
{
    public class DataSource1DataSource : IDataSource<RssSchema>
    {
        IEnumerable<RssSchema> _data = null;

        public async Task<IEnumerable<RssSchema>> LoadData()
        {
            // A failed load leaves _data null: the error is logged, null is returned, and the next
            // call tries again.
            if (_data == null)
            {
                try
                {
                    var provider = new RssDataProvider(_url);
                    _data = await provider.Load();
                }
                catch (Exception ex)
                {
                    AppLogs.WriteError("DataSource1DataSourceDataSource.LoadData", ex.ToString());
                }
            }

            return _data;
        }
        public static string _url = "http://news.example/client/get_all.php";
        public async Task<IEnumerable<RssSchema>> Refresh()
        {
            _data = null;
            _url = "http://news.example/client/get_all.php";
            return await LoadData();
        }
    }
}
