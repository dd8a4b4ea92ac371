/*
 * Holds one comment with its nesting depth, vote and rating numbers, and exposes display values
 * derived from them on each read. Indentation grows with CLevel, odd levels get a darker accent
 * brush, the reply element is hidden past a depth, and the rating picks a colour and a signed
 * label. GetValue gives text access to the stored fields only, and the generic title, summary and
 * image slots are left null.
 */
using System;


using AppStudio.Data;
using System.Windows;
using System.Windows.Media;

namespace AppStudio
{
    public class ComSchema : BindableSchemaBase
    {
        /// <summary>
        /// Visible for CLevel up to 8 and collapsed from 9 on, e.g. level 8 shows it and level 9
        /// hides it.
        /// </summary>
        public Visibility repVis
        {
            get
            {
                if (CLevel > 8)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;

            }
            
        }
        string _cid;
        /// <summary>
        /// Alternates by depth: odd levels (1, 3, ...) use the darker shade, and even levels,
        /// including 0, use the plain accent brush.
        /// </summary>
        public SolidColorBrush Foreground
        {
            get
            {
                if (CLevel % 2 != 0)
                    return getDarkerShade((SolidColorBrush)Application.Current.Resources["PhoneAccentBrush"]);
                else
                    return (SolidColorBrush)Application.Current.Resources["PhoneAccentBrush"];
            }
        }
        /// <summary>
        /// Static and shared by all instances; this is separate from ClistSchema's field of the
        /// same name.
        /// </summary>
        static SolidColorBrush darker = null;
        /// <summary>
        /// Chooses by the sign of CR only, not its size: negative, positive and zero each get one
        /// fixed opaque colour. A new brush is built on every read.
        /// </summary>
        public SolidColorBrush RatingForeground
        {
            get
            {
                if (CR < 0)
                {
                    return new SolidColorBrush(Color.FromArgb(255, 185, 29, 71));
                }
                    else if (CR > 0)
                {
                    return new SolidColorBrush(Color.FromArgb(255, 0, 163, 0));
                }
                else
                {
                    return new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                }
            }
        }

        /// <summary>
        /// The first call fixes the result at 60 percent of each channel of the brush passed, with
        /// full opacity, and later calls return that instance. For example, R 0, G 80, B 200 gives
        /// 0, 48, 120.
        /// </summary>
        public static SolidColorBrush getDarkerShade(SolidColorBrush brush)
        {
            if (darker == null)
            {
                darker = new SolidColorBrush();
                byte main_A = 255;
                byte main_R = (byte)(brush.Color.R - brush.Color.R * 0.4);
                byte main_B = (byte)(brush.Color.B - brush.Color.B * 0.4);
                byte main_G = (byte)(brush.Color.G - brush.Color.G * 0.4);
                darker.Color = Color.FromArgb(main_A, main_R, main_G, main_B);
            }
            return darker;
        }

        public Thickness Margin
        {
            get
            {
                // The left margin is 15 per level, e.g. CLevel 3 gives 45 and top-level 0 gives no
                // indent; the other sides stay fixed.
                return new Thickness(CLevel * 15, 6, 12, 6);
            }
        }
        int _clevel = 0;
        public int CLevel
        {
            get
            {
                return _clevel;
            }
            set
            {
                SetProperty(ref _clevel, value);
            }
        }
        int _cvoted = 0;
        public int CVoted
        {
            get
            {
                return _cvoted;
            }
            set
            {
                SetProperty(ref _cvoted, value);
            }
        }
        /// <summary>
        /// The numeric rating that drives RatingForeground and CRating; it stays 0 until set.
        /// </summary>
        int _crating = 0;
        public int CR
        {
            get
            {
                return _crating;
            }
            set
            {
                SetProperty(ref _crating, value);
            }
        }
        string _ratestring;
        /// <summary>
        /// Built from _crating on every get. Positive values get an explicit plus sign, e.g. 5
        /// gives "+5", while 0 gives "0" and -3 gives "-3" from the number's own text.
        /// </summary>
        public string CRating
        {
            get
            {
                if(_crating>0)
                {
                    // A char plus a string concatenates, so this yields "+5", not a numeric sum.
                    _ratestring = '+'+_crating.ToString();
                    return _ratestring;
                }
                else
                {
                    _ratestring = _crating.ToString();
                    return _ratestring;
                }                                
            }
            set
            {
                _ratestring = value;
            }
        }

        public string CId
        {
            get  {
                return _cid;
            }
            set  {
                SetProperty(ref _cid, value);
            }
        }


        string _cauthor;

        public string CAuthor
        {
            get  {
                return _cauthor;
            }
            set  {
                SetProperty(ref _cauthor, value);
            }
        }

        string _cavatar;

        public string CAvatar
        {
            get  {
                return _cavatar;
            }
            set  {
                SetProperty(ref _cavatar, value);
            }
        }


        string _ccon;

        public string CContent
        {
            get  {
                return _ccon;
            }
            set  {
                SetProperty(ref _ccon, value);
            }
        }



        string _cdate;

        public string CDate
        {
            get  {
                return _cdate;
            }
            set  {
                SetProperty(ref _cdate, value);
            }
        }

        string _parent;

        public string CParent
        {
            get  {
                return _parent;
            }
            set  {
                SetProperty(ref _parent, value);
            }
        }
        
        /// <summary>
        /// All three default overrides return null, so callers reading these slots get null rather
        /// than the author, content or avatar.
        /// </summary>
        public override string DefaultTitle
        {
            get
            {
                return null;
            }
        }

        public override string DefaultSummary
        {
            get
            {
                return null;
            }
        }

        public override string DefaultImageUrl
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Matches lower-cased keys. Null, empty or unknown names give string.Empty, and null
        /// strings format to empty.
        /// </summary>
        public override string GetValue(string fieldName)
        {
            if (!string.IsNullOrEmpty(fieldName))
            {
                switch (fieldName.ToLower())
                {
                    case "cid":
                        return string.Format("{0}", CId);
                    // Unlike "cid", which returns CId, this returns the base class's Id member.
                    case "id":
                        return string.Format("{0}", Id);
                    case "ccontent":
                        return string.Format("{0}", CContent);
                    case "cauthor":
                        return string.Format("{0}", CAuthor);
                    case "cavatar":
                        return string.Format("{0}", CAvatar);
                    case "cdate":
                        return string.Format("{0}", CDate);
                    case "cparent":
                        return string.Format("{0}", CParent);
                    case "clevel":
                        return string.Format("{0}", CLevel);
                    // Returns the bare number from CR, e.g. "5", not the "+5" form that CRating
                    // gives.
                    case "crating":
                        return string.Format("{0}", CR);
                    case "cvoted":
                        return string.Format("{0}", CVoted);
                }
            }

            return string.Empty;
        }
    }

}
