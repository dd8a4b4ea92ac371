/*
 * Holds one entry's post fields (id, title), comment fields (id, author, avatar, content, date),
 * an integer page and a type string, each stored through the base class's SetProperty. The three
 * Default overrides reuse the author, content and avatar fields. GetValue exposes all of these as
 * text by field name, including the derived defaults, so callers can read any of them without
 * knowing the concrete property.
 */
using System;


using AppStudio.Data;
namespace AppStudio
{
    public class CacheClistSchema : BindableSchemaBase
    {
        string _pid;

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
            get  {
                return _comauthor;
            }
            set  {
                SetProperty(ref _comauthor, value);
            }
        }

        string _comavatar;

        public string ComAvatar
        {
            get  {
                return _comavatar;
            }
            set  {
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
            get  {
                return _comdate;
            }
            set  {
                SetProperty(ref _comdate, value);
            }
        }
        /// <summary>
        /// Unlike the string fields, this starts at 0 rather than null, so GetValue("compage")
        /// yields "0" for an entry whose page was never set.
        /// </summary>
        int _compage;

        public int ComPage
        {
            get  {
                return _compage;
            }
            set  {
                SetProperty(ref _compage, value);
            }
        }
        /// <summary>
        /// A free-form type tag; nothing here restricts its values.
        /// </summary>
        string _item_type;

        public string IType {
            get  {
                return _item_type;
            }
            set  {
                SetProperty(ref _item_type, value);
            }
        }
        /// <summary>
        /// The generic title, summary and image slots are filled from the author, content and
        /// avatar, so they change whenever those setters do.
        /// </summary>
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
        /// Matches fieldName against fixed keys without regard to case. A null or empty name, or
        /// any key not listed, gives string.Empty rather than an error.
        /// </summary>
        public override string GetValue(string fieldName)
        {
            if (!string.IsNullOrEmpty(fieldName))
            {
                // ToLower lets "PostId", "POSTID" and "postid" all select the same case.
                switch (fieldName.ToLower())
                {
                    case "postid":
                        // Formatting through "{0}" turns a null property into an empty string
                        // instead of null.
                        return string.Format("{0}", PostId);
                    case "posttitle":
                        return string.Format("{0}", PostTitle);
                    case "cid":
                        return string.Format("{0}", ComId);
                    // "id" is an alias for "cid", so both return the comment id, not the post id.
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
                        // The integer is rendered as text, e.g. ComPage 3 gives "3".
                        return string.Format("{0}", ComPage);
                    case "defaulttitle":
                        return string.Format("{0}", DefaultTitle);
                    case "defaultsummary":
                        return string.Format("{0}", DefaultSummary);
                    case "defaultimageurl":
                        return string.Format("{0}", DefaultImageUrl);
                }
            }

            // Reached for null, empty or unrecognized names.
            return string.Empty;
        }
    }

}
