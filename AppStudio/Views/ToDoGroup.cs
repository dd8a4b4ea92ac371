using Microsoft.WindowsAzure.MobileServices;

namespace AppStudio.Views
{
    /// <summary>
    /// Named group of to-do items
    /// </summary>
    public class ToDoGroup
    {
        public string GroupName { get; set; }
        /// <summary>
        /// Backend-bound collection that loads items into the group's list.
        /// </summary>
        public MobileServiceCollection<TodoItem,TodoItem> Items { get; set; }
    }
}
