/*
 * Holds one post's fields as text, and every setter goes through SetProperty, so bound views
 * update only when a value really changes. The Default members point list templates at Title,
 * Teaser and ImageUrl. GetValue lets code name a field by text, as ViewModelBase.GetBindingValue
 * does when a binding such as "{Title}" is used for sharing or pinning.
 */
namespace AppStudio.Data
{
    /// <summary>
    /// Bindable record for one post of the news feed.
    /// </summary>
    public class RssSchema : BindableSchemaBase
    {
        string _pid;

        public string PId
        {
            get { return _pid; }
            set { SetProperty(ref _pid, value); }
        }

        string _permalink;

        public string PermaLink
        {
            get { return _permalink; }
            set { SetProperty(ref _permalink, value); }
        }

        string _title;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        string _content;

        public string Content
        {
            get { return _content; }
            set { SetProperty(ref _content, value); }
        }

        string _teaser;

        public string Teaser
        {
            get { return _teaser; }
            set { SetProperty(ref _teaser, value); }
        }

        string _imageurl;

        public string ImageUrl
        {
            get { return _imageurl; }
            set { SetProperty(ref _imageurl, value); }
        }

        /// <summary>
        /// The comment count as the server sends it, kept as a string like every other field here.
        /// </summary>
        string _comnum;

        public string ComNumber
        {
            get { return _comnum; }
            set { SetProperty(ref _comnum, value); }
        }

        string _pday;

        public string PDay
        {
            get { return _pday; }
            set { SetProperty(ref _pday, value); }
        }

        string _pmonth;

        public string PMonth
        {
            get { return _pmonth; }
            set { SetProperty(ref _pmonth, value); }
        }

        string _date;

        public string Date
        {
            get { return _date; }
            set { SetProperty(ref _date, value); }
        }

        string _cats;

        public string Cats
        {
            get { return _cats; }
            set { SetProperty(ref _cats, value); }
        }

        /// <summary>
        /// For a post, the fallback summary is the short teaser rather than the full Content.
        /// </summary>
        public override string DefaultTitle
        {
            get { return Title; }
        }

        public override string DefaultSummary
        {
            get { return Teaser; }
        }

        public override string DefaultImageUrl
        {
            get { return ImageUrl; }
        }

        /// <summary>
        /// The name is lowered before matching, so "Title" and "TITLE" both give Title. The names
        /// follow the property names, not the JSON keys: for example, "comnumber" works where
        /// "comnum" would not.
        /// </summary>
        public override string GetValue(string fieldName)
        {
            if (!string.IsNullOrEmpty(fieldName))
            {
                switch (fieldName.ToLower())
                {
                    case "id":
                        // Formatting through {0} turns a null field into an empty string, so no
                        // case returns null.
                        return string.Format("{0}", Id);
                    case "pid":
                        return string.Format("{0}", PId);
                    case "permalink":
                        return string.Format("{0}", PermaLink);
                    case "title":
                        return string.Format("{0}", Title);
                    case "content":
                        return string.Format("{0}", Content);
                    case "teaser":
                        return string.Format("{0}", Teaser);
                    case "imageurl":
                        return string.Format("{0}", ImageUrl);
                    case "comnumber":
                        return string.Format("{0}", ComNumber);
                    case "pday":
                        return string.Format("{0}", PDay);
                    case "pmonth":
                        return string.Format("{0}", PMonth);
                    case "date":
                        return string.Format("{0}", Date);
                    case "cats":
                        return string.Format("{0}", Cats);
                }
            }

            // Null, empty and unknown names all end here with an empty string, so string.Join in
            // GetValues gets text for every name it is given.
            return string.Empty;
        }
    }
}
