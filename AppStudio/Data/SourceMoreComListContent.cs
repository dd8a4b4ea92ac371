/*
 * Loads one page of comment-list items by appending the static compage value to a fixed query URL
 * and passing that URL to ComListDataProvider. Callers set compage before calling LoadData, and
 * because LoadData clears its stored result first, every call fetches again. Refresh does the
 * same.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AppStudio.Data
{
    ///<summary>
    /// Data Source Class.
    ///</summary>
    public class SourceMoreComListContent : IDataSource<ClistSchema>
    {
        private const string _url = "http://news.example/client/get_commentlist.php?compage=";
        /// <summary>
        /// Shared by every instance and set from outside; if it is null, the concatenation adds
        /// nothing and the URL ends at "compage=".
        /// </summary>
        public static string compage;
        private IEnumerable<ClistSchema> _data = null;

        public SourceMoreComListContent() 
        {
        }

        ///<summary>
        /// Method to load data asynchronously from DataSourceProvider.
        ///</summary>
        ///<returns>Task for asynchronous execution.</returns> 
        public async Task<IEnumerable<ClistSchema>> LoadData()
        {
            // Clearing first means each call downloads afresh instead of returning a page loaded
            // earlier.
            _data = null;
            if (_data == null)
            {
                try
                {
                    var url = _url+compage;
                    ComListDataProvider prov = new ComListDataProvider(url);

                    _data = await prov.Load();
                }
                catch (Exception ex)
                {
                    // Provider errors are logged, not rethrown, so the caller receives null.
                    AppLogs.WriteError("ClistSource.LoadData", ex.ToString());
                }
            }
            return _data;
        }

        ///<summary>
        /// Refresh this instance.
        ///</summary>
        public async Task<IEnumerable<ClistSchema>> Refresh()
        {
            _data = null;
            return await LoadData();
        }  
    }
}
