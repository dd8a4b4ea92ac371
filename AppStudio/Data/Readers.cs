using System.Collections.ObjectModel;

namespace AppStudio.Data
{
    /// <summary>
    /// Parses a comment list JSON string into bindable items.
    /// </summary>
    public abstract class BaseComListReader
    {
        public abstract ObservableCollection<ClistSchema> LoadFeed(string json);
    }

    /// <summary>
    /// Parses a page of posts from a JSON string into bindable items.
    /// </summary>
    public abstract class BaseRssReader
    {
        public abstract ObservableCollection<RssSchema> LoadFeed(string json);
    }

    /// <summary>
    /// Parses an article's comments; the flag is passed through by the provider.
    /// </summary>
    abstract class BaseComReader
    {
        public abstract ObservableCollection<ComSchema> LoadFeed(string json, int flag);
    }


}
