namespace AppStudio.Data
{
    /// <summary>
    /// The latest comments, first page, under their posts.
    /// </summary>
    public class SectionComListViewModel : ViewComListBase<ClistSchema>
    {
        protected override string CacheKey
        {
            get { return ""; }
        }

        protected override IDataSource<ClistSchema> CreateDataSource()
        {
            return new ComListSourse();
        }
    }
}
