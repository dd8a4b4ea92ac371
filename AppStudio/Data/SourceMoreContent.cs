/*
 * Loads one batch of RSS items by appending the static offset value to a fixed query URL and
 * passing that URL to RssDataProvider. Callers set offset before calling LoadData, which clears
 * its stored result first, so every call fetches again. Refresh does the same.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO.IsolatedStorage;

namespace AppStudio.Data
{
    ///<summary>
    /// Data Source Class.
    ///</summary>
    public class SourceMoreContent : IDataSource<RssSchema>
    {
        private const string _url = "http://news.example/client/get_all.php?offset=";
        /// <summary>
        /// Shared by every instance and set from outside; if it is null, the concatenation adds
        /// nothing and the URL ends at "offset=".
        /// </summary>
        public static string offset;
        private IEnumerable<RssSchema> _data = null;

        public SourceMoreContent() 
        {
        }

        ///<summary>
        /// Method to load data asynchronously from DataSourceProvider.
        ///</summary>
        ///<returns>Task for asynchronous execution.</returns>

        public async Task<IEnumerable<RssSchema>> LoadData()
        {
            // Clearing first means each call downloads afresh instead of returning a batch loaded
            // earlier.
            _data = null;
            if (_data == null)
            {
                try
                {
                    var url = _url+offset;
                    RssDataProvider prov = new RssDataProvider(url);

                    _data = await prov.Load();
                }
                catch (Exception ex)
                {
                    // Provider errors are logged, not rethrown, so the caller receives null.
                    AppLogs.WriteError("DataSource1DataSourceDataSource.LoadData", ex.ToString());
                }
            }
            return _data;
        }

        ///<summary>
        /// Refresh this instance.
        ///</summary>
        public async Task<IEnumerable<RssSchema>> Refresh()
        {
            _data = null;
            return await LoadData();
        }       
    }
}
