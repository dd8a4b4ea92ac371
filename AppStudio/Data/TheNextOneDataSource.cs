/*
 * Provides a built-in list of three TheNextOneSchema items through the
 * DataSourceBase<TheNextOneSchema> overrides. CacheKey and HasStaticData are constants, and
 * LoadDataAsync wraps a read of the readonly _data array in Task.Run. Nothing is fetched and no
 * state changes, so each load returns identical data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppStudio.Common.Serializer;

namespace AppStudio.Data
{
	public class TheNextOneDataSource : DataSourceBase<TheNextOneSchema>
	{
		#region DataSource 

		/// <summary>
		/// A fixed key, different from the one each other data source here returns; give any new
		/// source its own string.
		/// </summary>
		protected override string CacheKey
		{
			get { return "TheNextOneDataSource"; }
		}

		/// <summary>
		/// Always true; the only content this source has is the array compiled into _data.
		/// </summary>
		public override bool HasStaticData
		{
			get { return true; }
		}

		/// <summary>
		/// Returns the _data array itself, not a copy, so all callers share one array and its three
		/// item objects. Setting a property on one returned item changes what every later load
		/// sees. Task.Run just performs the field read on the thread pool before the await resumes.
		/// </summary>
		public override async Task<IEnumerable<TheNextOneSchema>> LoadDataAsync()
		{
			var items = await Task.Run(() => { return _data; });

			return items;
		}

		/// <summary>
		/// Created once per instance by the field initializer. Every item sets all four properties,
		/// and Image holds an app-relative path under /Assets/DataImages. Several Subtitle and
		/// Description values contain quotation marks escaped as \" inside the C# string literals;
		/// keep the escapes when editing the text, or the literal ends early and the file will not
		/// compile.
		/// </summary>
		private readonly IEnumerable<TheNextOneSchema> _data = new TheNextOneSchema[] 
		{
			new TheNextOneSchema() {Title="London",Subtitle="It is the capital city of England and the United Kingdom",Image="/Assets/DataImages/Item-b0956761-4fa0-4810-bdad-5ffc4cb320fe.jpg",Description="With an estimated 8,308,369 residents in 2012, London is the most populous region, urban zone and metropolitan area in the United Kingdom. Standing on the River Thames, London has been a major settlement for two millennia, its history going back to its founding by the Romans, who named it Londinium. London's ancient core, the City of London, largely retains its 1.12-square-mile (2.9 km2) mediaeval boundaries. With its population of 7,375 in 2011, it is the smallest city in England. Since at least the 19th century, the term London has also referred to the metropolis developed around this core. The bulk of this conurbation forms the London region and the Greater London administrative area, governed by the Mayor of London and the London Assembly."},
			new TheNextOneSchema() {Title="Rome",Subtitle="It is a city and special comune (named \"Roma Capitale\") in Italy",Image="/Assets/DataImages/Item-0be0d09a-b36b-4b20-9c6b-57126a06dde4.jpg",Description="Rome is the capital of Italy and also of the homonymous province and of the region of Lazio. With 2.8 million residents in 1,285.3 km2 (496.3 sq mi), it is also the country's largest and most populated comune and fifth-most populous city in the European Union by population within city limits. Between 3.2 and 3.8 million people live in the urban area. and 4,194,068 in Rome metropolitan area. The city is located in the central-western portion of the Italian Peninsula, on the Tiber within the Lazio region of Italy. Rome is referred to as \"The Eternal City\", a notion expressed by ancient Roman poets and writers."},
			new TheNextOneSchema() {Title="Paris",Subtitle="It is the capital and most populous city of France",Image="/Assets/DataImages/Item-3963e3f7-f989-44bf-9225-e650bfad5ba4.jpg",Description="It is situated on the River Seine, in the northern central part of the country, at the heart of the Île-de-France region, 450 kilometres (280 mi) southeast of London, 287 kilometres (178 mi) south of Calais, 774 kilometres (481 mi) north of Marseilles, and 135 kilometres (84 mi) southeast of Rouen by road. Oval in shape, it covers an area of about 87 square kilometres (34 sq mi) and is surrounded by an orbital motorway. Within its administrative limits (the 20 arrondissements), Paris had a population of 2,234,105 in 2009, and its metropolitan area is one of the largest population centres in Europe, with more than 12 million inhabitants. Inhabitants of the city are referred to as \"Parisians\""}
		};
		#endregion
	}
}
