using System;
using Microsoft.Phone.Tasks;

namespace AppStudio.Services
{
    /// <summary>
    /// Shares an item: its link when it has one, else its text as a status.
    /// </summary>
    public class ShareServices
    {
        public void Share(string title, string message, string link, string image)
        {
            if (Uri.IsWellFormedUriString(link, UriKind.Absolute))
            {
                new ShareLinkTask { Title = title, Message = message, LinkUri = new Uri(link, UriKind.Absolute) }.Show();
            }
            else
            {
                new ShareStatusTask { Status = title + " " + message }.Show();
            }
        }
    }
}
