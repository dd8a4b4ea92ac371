/*
 * Supplies a fixed, in-memory set of three DiarySchema entries through the
 * DataSourceBase<DiarySchema> overrides. LoadDataAsync returns the readonly _data array from a
 * Task.Run delegate, and CacheKey and HasStaticData return constants, so nothing changes from one
 * call to the next.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppStudio.Common.Serializer;

namespace AppStudio.Data
{
	public class DiaryDataSource : DataSourceBase<DiarySchema>
	{
		#region DataSource 

		/// <summary>
		/// Constant key; each of the data sources in this set returns a different string, and a new
		/// source should keep its own.
		/// </summary>
		protected override string CacheKey
		{
			get { return "DiaryDataSource"; }
		}

		/// <summary>
		/// Always true, since the content is compiled into _data rather than fetched.
		/// </summary>
		public override bool HasStaticData
		{
			get { return true; }
		}

		/// <summary>
		/// Every call completes with the same array and the same item objects, so a property a
		/// caller sets on a returned item is still set on the next load. Task.Run only moves the
		/// field read onto the thread pool.
		/// </summary>
		public override async Task<IEnumerable<DiarySchema>> LoadDataAsync()
		{
			var items = await Task.Run(() => { return _data; });

			return items;
		}

		/// <summary>
		/// Three items with all four properties set; Image values are app-relative paths under
		/// /Assets/DataImages.
		/// </summary>
		private readonly IEnumerable<DiarySchema> _data = new DiarySchema[] 
		{
			new DiarySchema() {Title="06/06/2013",Subtitle="Quisque id",Image="/Assets/DataImages/Item-5db64551-e2ca-4868-a6b0-3c095db10a2b.jpg",Description="Ut commodo turpis at nisl laoreet, in mattis massa tristique. In vel luctus velit. Duis non egestas eros. Donec tincidunt semper ligula, nec cursus elit pellentesque a. Maecenas vel venenatis nunc. Fusce vitae auctor tortor, ut interdum purus. Pellentesque ac congue felis. Duis imperdiet ligula risus, et tristique elit accumsan quis."},
			new DiarySchema() {Title="06/07/2013",Subtitle="Nullam in feugiat",Image="/Assets/DataImages/Item-1e1243ba-6ae9-4754-b76f-20fed09a7804.jpg",Description="Pellentesque condimentum pulvinar augue. Pellentesque a varius enim. Nunc in quam ac lectus venenatis faucibus. Cum sociis natoque penatibus et magnis dis parturient montes, nascetur ridiculus mus. Proin id nibh neque. Sed non augue in lacus porta imperdiet. Donec quis commodo mi, quis hendrerit purus. Vivamus scelerisque odio eu viverra pretium. Pellentesque et mauris ac nisi ultricies eleifend a sit amet dolor. In luctus at odio quis porttitor. Mauris condimentum arcu elit, in pulvinar ipsum mollis non. Integer quis nisl nibh. Pellentesque vehicula tellus id eros feugiat feugiat."},
			new DiarySchema() {Title="06/08/2013",Subtitle="Nam aliquet nunc",Image="/Assets/DataImages/Item-d64db236-a492-4b02-a05c-04af9a2ef2b3.jpg",Description="Nunc aliquam lobortis orci, ac consequat mi venenatis sed. Aliquam eget sapien at purus pharetra gravida eu non leo. Etiam auctor lectus tincidunt, lacinia ligula sit amet, scelerisque ante. Aliquam et tortor bibendum, cursus eros ac, aliquam dui. Duis commodo ultrices felis, ut posuere orci ultricies ut. Aenean sagittis purus sit amet ipsum sodales, id pulvinar arcu congue. Praesent adipiscing sem erat, in egestas lectus bibendum nec."}
		};
		#endregion
	}
}
