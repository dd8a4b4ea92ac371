namespace AppStudio.Data
{
    /// <summary>
    /// The next page of the latest comments, the one SourceMoreComListContent.compage names.
    /// </summary>
    public class SectionMoreComListContent : ViewComListBase<ClistSchema>
    {
        protected override string CacheKey
        {
            get { return ""; }
        }

        protected override IDataSource<ClistSchema> CreateDataSource()
        {
            return new SourceMoreComListContent();
        }
    }
}
