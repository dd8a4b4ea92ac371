using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AppStudio.Data
{
    ///<summary>
    /// Data Source Class.
    ///</summary>
    public class CommentsSourse : IDataSource<ComSchema>
    {
        ///<summary>
        /// Data Source url
        ///</summary>
        public static string commurl="http://news.example/client/get_comments.php";
        public IEnumerable<ComSchema> _cdata = null;
        ///<summary>
        /// Constructors
        ///</summary>
        public CommentsSourse()
        {
        }

        ///<summary>
        /// Method to load data asynchronously from DataSourceProvider.
        ///</summary>
        ///<returns>Task for asynchronous execution.</returns>

        public async Task<IEnumerable<ComSchema>> LoadData()
        {
            // The list is fetched only once. Later calls return the cached list until Refresh
            // clears it.
            if (_cdata == null)
            {
                try
                {
                    ComDataProvider prov =
                new ComDataProvider(commurl);
                    _cdata = await prov.Load();
                }
                catch (Exception ex)
                {
                    // On failure the error is logged and _cdata stays null, so null is returned
                    // and the next call tries the load again.
                    AppLogs.WriteError("ComSource.LoadData", ex.ToString());
                }
            }
            return _cdata;
        }

        ///<summary>
        /// Refresh this instance.
        ///</summary>
        public async Task<IEnumerable<ComSchema>> Refresh()
        {
            // Clearing the cache makes LoadData fetch from the service again.
            _cdata = null;
            return await LoadData();
        }
    }
}
