namespace AppStudio.Data
{
    /// <summary>
    /// Base of the schemas shown in lists: an id, the default texts a template falls back on, and the
    /// values of its fields by name.
    /// </summary>
    public abstract class BindableSchemaBase : BindableBase
    {
        private string _id;

        public string Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public abstract string DefaultTitle { get; }

        public abstract string DefaultSummary { get; }

        public abstract string DefaultImageUrl { get; }

        public abstract string GetValue(string fieldName);

        /// <summary>
        /// The values of the named fields joined into one text, e.g. for speech.
        /// </summary>
        public string GetValues(params string[] fieldNames)
        {
            return string.Join(". ", System.Array.ConvertAll(fieldNames, GetValue));
        }
    }
}
