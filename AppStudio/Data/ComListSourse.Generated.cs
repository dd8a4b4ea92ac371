/*
 * Caches the comment list between calls. LoadData builds a ComListDataProvider from the static
 * comlisturl only while _cdata is null, then returns the cached result. Refresh clears the cache
 * to force a new fetch. On failure the exception is logged and whatever _cdata holds is returned,
 * which is null on a first failure.
 */
namespace AppStudio.Data
{
    public class ComListSourse : IDataSource<AppStudio.ClistSchema>
    {
       public static string compage;
       public System.Collections.Generic.IEnumerable<AppStudio.ClistSchema> _cdata = null;
        public async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<AppStudio.ClistSchema>> LoadData()
        {
            try
            {
                if (_cdata == null)
                {
                    var commentsListProvider = new ComListDataProvider(comlisturl);
                    _cdata = await commentsListProvider.Load();
                }
            }
            catch (System.Exception e)
            {
                AppStudio.AppLogs.WriteError("ComListSource.LoadData", e.ToString());
            }
    
            return _cdata;
        }
       /// <summary>
       /// Static, so every instance reads the URL as it stands at the moment LoadData runs.
       /// </summary>
       public static string comlisturl="http://news-portal.example/client/get_commentlist.php?compage=";
   public async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<AppStudio.ClistSchema>> Refresh()
            {
                // Clearing first forces a fetch; if that fetch fails, null is returned, not the
                // older list.
                _cdata = null;
                return await LoadData();
            }
    }
}
