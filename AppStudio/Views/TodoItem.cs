using Newtonsoft.Json;

namespace AppStudio.Views
{
    /// <summary>
    /// To-do item stored by the mobile backend.
    /// It serializes Complete to 'complete' and Text to 'text'.
    /// </summary>
    public class TodoItem
    {
        // columns required by the mobile backend
        public string Id { get; set; }
        /// <summary>
        /// Backend column names are lowercase, so these attributes map the properties.
        /// </summary>
        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }
        [JsonProperty(PropertyName = "complete")]
        public bool Complete { get; set; }
        /// <summary>
        /// A public field, not a property, serialized under its own name with every item.
        /// </summary>
        public string Source = "wp81";
    }
}
