/*
 * Caches a reply list in the same way as the comment-list source, fetching once and reusing the
 * result until Refresh clears it. It also uses ComListDataProvider, so replies are parsed into
 * ClistSchema items exactly as comments are; only the URL differs. Errors are logged and the
 * cached value, possibly null, is returned.
 */
namespace AppStudio.Data
{
    public class RepListSourse : IDataSource<AppStudio.ClistSchema>
    {
       public static string compage;
       public System.Collections.Generic.IEnumerable<AppStudio.ClistSchema> _cdata = null;
        public async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<AppStudio.ClistSchema>> LoadData()
        {
            try
            {
                if (_cdata == null)
                {
                    var repliesListProvider = new ComListDataProvider(comlisturl);
                    _cdata = await repliesListProvider.Load();
                }
            }
            catch (System.Exception e)
            {
                AppStudio.AppLogs.WriteError("RepListSource.LoadData", e.ToString());
            }
    
            return _cdata;
        }
       /// <summary>
       /// Static and shared by all instances; it is read when each uncached load begins.
       /// </summary>
       public static string comlisturl="http://news-portal.example/client/get_replist.php";
   public async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<AppStudio.ClistSchema>> Refresh()
            {
                // After clearing, a failed reload returns null rather than the previous list.
                _cdata = null;
                return await LoadData();
            }
    }
}
