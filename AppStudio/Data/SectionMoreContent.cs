/*
 * Supplies RssSchema items to ViewModelBase from a SourceMoreContent data source, using an empty
 * string as cache key.
 */
using AppStudio.Data;

namespace AppStudio.Data
{
    public class SectionMoreContent : ViewModelBase<RssSchema>
    {
        protected override string CacheKey
        {
            get { return ""; }
        }

        protected override IDataSource<RssSchema> CreateDataSource()
        {
            return new SourceMoreContent();
        }
    }
}
