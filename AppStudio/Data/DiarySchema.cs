/*
 * Holds one diary entry as four string properties, each written through the base class's
 * SetProperty. Callers read them directly, through the Default* overrides, or by name through
 * GetValue, and Equals compares all four by value.
 */
using System;
using AppStudio.Common.Serializer;

namespace AppStudio.Data
{
	public class DiarySchema : BindableSchemaBase, IEquatable<DiarySchema>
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
		/// A null argument gives false; otherwise strings are compared with ==, which is ordinal
		/// and case-sensitive, and two null fields count as equal.
		/// </summary>
		public bool Equals(DiarySchema other)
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
		/// Returns Subtitle, as DefaultSummary does; Description is read only through its own
		/// property or GetValue("description").
		/// </summary>
		public override string DefaultContent
		{
			get { return this.Subtitle; }
		}

		/// <summary>
		/// Names are lowered first, so "TITLE" matches "title". Null, empty or unknown names,
		/// "defaultcontent" among them, return string.Empty.
		/// </summary>
		public override string GetValue(string fieldName)
		{
			if(!string.IsNullOrEmpty(fieldName)) 
			{
				switch(fieldName.ToLowerInvariant())
				{
					// Formatting with "{0}" turns a null field into an empty string, while the
					// default* cases below return the property as is and can return null.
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
