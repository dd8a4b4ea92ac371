/*
 * Holds the same entry fields and GetValue lookup as the cache variant, plus view properties
 * computed on each read. These are an accent-brush foreground, two visibilities and a left margin
 * that split entries by whether IType names a post, and a static helper that derives a darker
 * brush. IType must be set before comVis, postVis or Margin are read, because all three call a
 * method on it.
 */
using System;
using System.Linq;


using AppStudio.Data;
using System.Windows;
using System.Windows.Media;
namespace AppStudio
{
    public class ClistSchema : BindableSchemaBase
    {
        string _pid;
        /// <summary>
        /// Read from the application resources on every get, so it follows whatever brush is stored
        /// under that key at that moment.
        /// </summary>
        public SolidColorBrush Foreground
        {
            get
            {
                return (SolidColorBrush)Application.Current.Resources["PhoneAccentBrush"];
            }
        }
        /// <summary>
        /// Shared by every instance of this class; it is filled on the first getDarkerShade call
        /// and never reset.
        /// </summary>
        static SolidColorBrush darker = null;
        /// <summary>
        /// Scales each colour channel to 60 percent and forces full opacity. Only the first call
        /// computes; after that the cached brush is returned whatever brush is passed in.
        /// </summary>
        public static SolidColorBrush getDarkerShade(SolidColorBrush brush)
        {
            if (darker == null)
            {
                darker = new SolidColorBrush();
                byte main_A = 255;
                // Subtracting 40 percent and casting truncates, e.g. R 255 gives 255 - 102 = 153,
                // and R 7 gives 7 - 2.8 = 4.2, stored as 4.
                byte main_R = (byte)(brush.Color.R - brush.Color.R * 0.4);
                byte main_B = (byte)(brush.Color.B - brush.Color.B * 0.4);
                byte main_G = (byte)(brush.Color.G - brush.Color.G * 0.4);
                // Arguments go in A, R, G, B order even though B is computed before G.
                darker.Color = Color.FromArgb(main_A, main_R, main_G, main_B);
            }
            return darker;
        }

        /// <summary>
        /// Uses Contains, so any IType that includes "post" as a substring hides the comment part;
        /// every other value shows it.
        /// </summary>
        public Visibility comVis {
            get
            {
                if (IType.Contains("post"))
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }
        /// <summary>
        /// The exact inverse of comVis: for a given IType, exactly one of the two is Visible.
        /// </summary>
        public Visibility postVis
        {
            get
            {
                if (IType.Contains("post"))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Uses Equals, not Contains, so only an IType of exactly "post" gets the 15 left indent. A
        /// type such as "posts" is shown as a post by postVis yet indented 30 like a comment.
        /// </summary>
        public Thickness Margin
        {
            get
            {
                if(IType.Equals("post"))
                    return new Thickness(15, 6, 12, 6);
                else
                    return new Thickness(30, 6, 12, 6);
            }
        }

        /// <summary>
        /// Stores into _pid, which is declared above Foreground.
        /// </summary>
        public string PostId
        {
            get  {
                return _pid;
            }
            set  {
                SetProperty(ref _pid, value);
            }
        }

        string _ptitle;

        public string PostTitle
        {
            get  {
                return _ptitle;
            }
            set  {
                SetProperty(ref _ptitle, value);
            }
        }
        string _cid;

        public string ComId
        {
            get  {
                return _cid;
            }
            set  {
                SetProperty(ref _cid, value);
            }
        }


        string _comauthor;

        public string ComAuthor
        {
            get
            {
                return _comauthor;
            }
            set
            {
                SetProperty(ref _comauthor, value);
            }
        }

        string _comavatar;

        public string ComAvatar
        {
            get
            {
                return _comavatar;
            }
            set
            {
                SetProperty(ref _comavatar, value);
            }
        }


        string _comcontent;

        public string ComContent
        {
            get
            {
                return _comcontent;
            }
            set
            {
                SetProperty(ref _comcontent, value);
            }
        }



        string _comdate;

        public string ComDate
        {
            get
            {
                return _comdate;
            }
            set
            {
                SetProperty(ref _comdate, value);
            }
        }
        int _compage;

        public int ComPage
        {
            get
            {
                return _compage;
            }
            set
            {
                SetProperty(ref _compage, value);
            }
        }
        string _item_type;

        public string IType
        {
            get
            {
                return _item_type;
            }
            set
            {
                SetProperty(ref _item_type, value);
            }
        }
        public override string DefaultTitle
        {
            get
            {
                return ComAuthor;
            }
        }

        public override string DefaultSummary
        {
            get
            {
                return ComContent;
            }
        }

        public override string DefaultImageUrl
        {
            get
            {
                return ComAvatar;
            }
        }

        /// <summary>
        /// Performs the same lookup as the cache variant without regard to case. The view-only
        /// properties have no keys, so asking for "margin" or "comvis" returns string.Empty.
        /// </summary>
        public override string GetValue(string fieldName)
        {
            if (!string.IsNullOrEmpty(fieldName))
            {
                switch (fieldName.ToLower())
                {
                    case "postid":
                        return string.Format("{0}", PostId);
                    case "posttitle":
                        return string.Format("{0}", PostTitle);
                    case "cid":
                        return string.Format("{0}", ComId);
                    // An alias for "cid", so it yields the comment id.
                    case "id":
                        return string.Format("{0}", ComId);
                    case "comcontent":
                        return string.Format("{0}", ComContent);
                    case "comauthor":
                        return string.Format("{0}", ComAuthor);
                    case "comavatar":
                        return string.Format("{0}", ComAvatar);
                    case "comdate":
                        return string.Format("{0}", ComDate);
                    case "itype":
                        return string.Format("{0}", IType);
                    case "compage":
                        return string.Format("{0}", ComPage);
                    case "defaulttitle":
                        return string.Format("{0}", DefaultTitle);
                    case "defaultsummary":
                        return string.Format("{0}", DefaultSummary);
                    case "defaultimageurl":
                        return string.Format("{0}", DefaultImageUrl);
                }
            }

            return string.Empty;
        }
    }

}
