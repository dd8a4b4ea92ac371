/*
 * Serves a constant list of three FellowsSchema items through the DataSourceBase<FellowsSchema>
 * overrides. The overrides hold no state: CacheKey and HasStaticData return fixed values, and
 * LoadDataAsync returns the readonly _data array from inside a Task.Run delegate, so every load
 * sees the same content.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppStudio.Common.Serializer;

namespace AppStudio.Data
{
	public class FellowsDataSource : DataSourceBase<FellowsSchema>
	{
		#region DataSource 

		/// <summary>
		/// Fixed string that differs from the keys of the other data sources here; a copied source
		/// needs a new value so the two keys do not collide.
		/// </summary>
		protected override string CacheKey
		{
			get { return "FellowsDataSource"; }
		}

		/// <summary>
		/// Returns true unconditionally, because the items below are built into the class and not
		/// loaded from elsewhere.
		/// </summary>
		public override bool HasStaticData
		{
			get { return true; }
		}

		/// <summary>
		/// The task yields the _data reference itself, not a copy, so every caller gets the same
		/// array and the same three objects. A change made to one item's properties is visible to
		/// every later caller. The await only runs the field read on a pool thread.
		/// </summary>
		public override async Task<IEnumerable<FellowsSchema>> LoadDataAsync()
		{
			var items = await Task.Run(() => { return _data; });

			return items;
		}

		/// <summary>
		/// Field initializer that runs once per instance; each of the three items sets Title,
		/// Subtitle, Image and Description, and Image points to an app-relative file under
		/// /Assets/DataImages.
		/// </summary>
		private readonly IEnumerable<FellowsSchema> _data = new FellowsSchema[] 
		{
			new FellowsSchema() {Title="Leo",Subtitle="My son",Image="/Assets/DataImages/Item-d4b645c0-9c5e-4297-b82c-b19baf9a0d59.jpg",Description="Phasellus auctor mauris sit amet nulla accumsan fermentum. Pellentesque suscipit, metus quis venenatis commodo, tellus lectus dignissim felis, at rutrum neque erat et dui. Aliquam at neque non lacus consequat pellentesque vitae sed erat. Phasellus hendrerit varius nisi eu scelerisque. Suspendisse felis nisi, fringilla sed nunc ac, vestibulum porttitor sapien. Donec nulla eros, semper ut feugiat eget, molestie luctus tortor. Aliquam erat volutpat. Quisque tortor lacus, facilisis sed hendrerit in, blandit cursus massa. In hac habitasse platea dictumst. Vestibulum ante ipsum primis in faucibus orci luctus et ultrices posuere cubilia Curae"},
			new FellowsSchema() {Title="Mia",Subtitle="My niece",Image="/Assets/DataImages/Item-53820e0f-ac05-4a5d-ab23-2191fd112584.jpg",Description="Quisque lacinia quam eu felis ullamcorper, quis faucibus tortor luctus. Nulla facilisi. Donec sit amet ligula fermentum, hendrerit est eu, porta nisl. Donec tristique gravida porttitor. Donec ut lorem eget mauris pulvinar lacinia in pellentesque ligula. Donec lacus dolor, sagittis vitae elit eget, auctor bibendum ante. Mauris pharetra sit amet libero varius pulvinar. Donec imperdiet hendrerit neque, id auctor urna egestas sed. Morbi vitae mi eget eros euismod accumsan. Ut ac semper ipsum, eu sollicitudin nisi. Aenean fermentum justo turpis, a dictum mauris ullamcorper pulvinar. Ut in lacus diam. Ut convallis tempor velit. Duis facilisis leo et ligula commodo, sit amet aliquam metus scelerisque. Vivamus nec odio hendrerit, sagittis quam gravida, iaculis turpis."},
			new FellowsSchema() {Title="Ella",Subtitle="Ben's daughter",Image="/Assets/DataImages/Item-46ee7cba-8839-423b-8ae2-0d70611d1902.jpg",Description="Praesent tincidunt ipsum eu ullamcorper euismod. Maecenas feugiat suscipit diam, et dapibus turpis. Integer lobortis mi nec mi volutpat porta. Aliquam malesuada lorem ut augue semper malesuada. Aliquam fermentum nibh sed ligula facilisis placerat. Nunc at diam et tortor tincidunt tempus ac id justo. Vestibulum a diam venenatis, interdum lorem eget, imperdiet felis. In consectetur sapien ut tellus convallis, ut accumsan massa faucibus. Morbi porttitor consequat dui, sed sodales arcu interdum at. Ut hendrerit scelerisque magna in faucibus. Maecenas adipiscing, velit laoreet egestas pellentesque, arcu arcu placerat nunc, eu semper metus tortor a nulla. Vivamus ac adipiscing magna."}
		};
		#endregion
	}
}
