/*
 * Represents one person entry as four string properties stored through SetProperty from the base
 * class. The values can be read directly, through the Default* overrides, or by field name through
 * GetValue, and Equals treats two entries as equal when all four strings match.
 */
using System;
using AppStudio.Common.Serializer;

namespace AppStudio.Data
{
	public class FellowsSchema : BindableSchemaBase, IEquatable<FellowsSchema>
	{
		private string _title;
		public string Title
		{
			get { return _title; }
			set { SetProperty(ref _title, value); }
		}
		private string _subtitle;
		public string Subtitle
		{
			get { return _subtitle; }
			set { SetProperty(ref _subtitle, value); }
		}
		private string _image;
		public string Image
		{
			get { return _image; }
			set { SetProperty(ref _image, value); }
		}
		private string _description;
		public string Description
		{
			get { return _description; }
			set { SetProperty(ref _description, value); }
		}

		#region IEquatable

		/// <summary>
		/// Returns false for null; otherwise all four fields must match under ordinal,
		/// case-sensitive == comparison, and null matches null.
		/// </summary>
		public bool Equals(FellowsSchema other)
		{
			if (other == null) {
				return false;
			}

			return (
				this.Title == other.Title &&
				this.Subtitle == other.Subtitle &&
				this.Image == other.Image &&
				this.Description == other.Description
			);
		}

		#endregion

		public override string DefaultTitle
		{
			get { return this.Title; }
		}

		public override string DefaultSummary
		{
			get { return this.Subtitle; }
		}

		public override string DefaultImageUrl
		{
			get { return this.Image; }
		}
		
		/// <summary>
		/// Gives Subtitle, the same value as DefaultSummary, so Description never appears through a
		/// Default* member.
		/// </summary>
		public override string DefaultContent
		{
			get { return this.Subtitle; }
		}

		/// <summary>
		/// The name is compared in lower-case form, so "Image" and "IMAGE" both return Image. A
		/// null or empty name, or any other name such as "defaultcontent", returns string.Empty.
		/// </summary>
		public override string GetValue(string fieldName)
		{
			if(!string.IsNullOrEmpty(fieldName)) 
			{
				switch(fieldName.ToLowerInvariant())
				{
					// A null field comes back as "" through the format call, but the default*
					// cases return the raw property and can still return null.
					case "title" : return string.Format("{0}", Title); 
					case "subtitle" : return string.Format("{0}", Subtitle); 
					case "image" : return string.Format("{0}", Image); 
					case "description" : return string.Format("{0}", Description); 
					case "defaulttitle" : return DefaultTitle; 
					case "defaultsummary" : return DefaultSummary;
					case "defaultimageurl" : return DefaultImageUrl;
				} 
			}
			return string.Empty;
		}
	}
}
