/*
 * Holds a store app ID and a display title that bind to the UI through property-change
 * notifications, and starts fetching the title from the store web page on construction. The
 * constructor sets a placeholder title and calls getTitle, which downloads the page asynchronously
 * unless the "threeMode" setting exists. The completion handler takes the first meta element of
 * the page head as the title, and on any failure falls back to tryHeaderTitle, which reads the
 * page's name heading.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using AppStudio.Resources;
using Microsoft.Phone.Tasks;
using PocketWP;
using SharpGIS;
using System.IO.IsolatedStorage;
using System.IO;


namespace AppStudio
{
    public class MarketPlaceApp: INotifyPropertyChanged
    {
        /// <summary>
        /// {0} is replaced with appID to form the page address requested in getTitle.
        /// </summary>
        internal const string catalogue = "http://www.windowsphone.com/s?appid={0}";
        
        string _appID
            , _title;

        public String appID
        {
            get
            {
                return _appID;
            }
            set
            {
                // The ordinal comparison skips the notification when the value is unchanged, so
                // bound views are not refreshed needlessly.
                if (String.Equals(_appID, value, StringComparison.Ordinal))
                    return;

                _appID = value;
                NotifyPropertyChanged("appID");
            }
        }

        public String appTitle
        {
            get
            {
                return _title;
            }
            set
            {
                if (String.Equals(_title, value, StringComparison.Ordinal))
                    return;

                _title = value;
                NotifyPropertyChanged("appTitle");
            }
        }

        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        public MarketPlaceApp(String appID)
        {
            this.appID = appID;
            // This placeholder stays visible if the download is skipped, and until the handler
            // replaces it otherwise.
            appTitle = "Название не получено";
            getTitle();
        }
        void getTitle()
        {

            // When the "threeMode" key is present, no request is made and the placeholder title
            // remains.
            if (settings.Contains("threeMode") == false)
            {
                var wb = new GZipWebClient();
                wb.Headers["User-Agent"] = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.2; WOW64; Trident/6.0)";

                wb.OpenReadCompleted += (sender, e) =>
                {
                    String content = null;
                    if (e.Error == null)
                    {
                        try
                        {
                            using (var reader = new StreamReader(e.Result, Encoding.UTF8))
                            {
                                content = reader.ReadToEnd();
                            }
                            // If "<head>" is missing, IndexOf returns -1 and Substring throws,
                            // which sends control to the catch fallback.
                            var meta = content.Substring(content.IndexOf("<head>"));
                            // Adding 7, the length of "</head>", keeps the closing tag in the
                            // fragment passed to XDocument.
                            meta = meta.Substring(0, meta.IndexOf("</head>") + 7);
                            
                            var xml = XDocument.Load(new MemoryStream(Encoding.UTF8.GetBytes(meta)));

                            // Only the first meta element is inspected; a missing property
                            // attribute throws into the catch.
                            XElement titleMeta = xml.Descendants("meta").First();
                            if (!titleMeta.Attribute("property").Value.Contains("title"))
                                throw new NotSupportedException("название не найдено");

                            this.appTitle = titleMeta.Attribute("content").Value;
                        }
                        catch (Exception)
                        {

                            // content is still null here if reading the stream failed, and
                            // tryHeaderTitle then returns false at once.
                            if (!tryHeaderTitle(content))
                                appTitle = "Ошибка при получении названия";

                        }

                    }
                    else
                        this.appTitle = "Название не найдено";

                };
                wb.OpenReadAsync(new Uri(String.Format(catalogue, appID), UriKind.Absolute));
            }
        }


        /// <summary>
        /// Returns true only after setting appTitle from the first h1 written exactly as
        /// itemprop="name"; any failure to find or parse it yields false.
        /// </summary>
        private bool tryHeaderTitle(String content)
        {

            if (String.IsNullOrWhiteSpace(content))
                return false;

            

            try
            {
                var title = content.Substring(content.IndexOf(@"<h1 itemprop=""name"">"));
                // 5 is the length of "</h1>", so the closing tag is kept.
                var i = title.IndexOf("</h1>") + 5;
                title = title.Substring(0, i);

                byte[] array = Encoding.UTF8.GetBytes(title);
                XDocument doc = XDocument.Load(new MemoryStream(array));

                // Root.Value joins all the text inside the h1, including the text of nested
                // elements.
                this.appTitle = doc.Root.Value;
                return true;
            }
            catch (Exception)
            {

          
            }

            return false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            
            // The local copy keeps the null check and the call on the same delegate, even if a
            // handler unsubscribes in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
	
}
