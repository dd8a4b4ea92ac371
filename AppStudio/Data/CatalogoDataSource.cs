/*
 * Loads catalog records from a remote service data provider and keeps them in a field after the
 * first fetch. Later LoadData calls return that cached sequence, and Refresh clears the cache to
 * force a new fetch.
 */
using AppStudio.DataProviders;
using AppStudio.DataProviders.Core;
using AppStudio.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppStudio.Data
{
    public class CatalogoDataSource : IDataSource<CatalogoSchema>
    {
        const string _appId = "YOUR_APP_ID";
        const string _dataSourceName = "YOUR_CATALOGO_DATASOURCE_ID";

		IEnumerable<CatalogoSchema> _data;
        public async Task<IEnumerable<CatalogoSchema>> LoadData()
        {
            // A non-null cache skips the fetch, so repeated calls return the same sequence.
            if (_data != null)
                return _data;

			try
            {
				var schemaProvider = new ServiceDataProvider(_appId, _dataSourceName);

				var servicedata = await schemaProvider.Load<CatalogoSchema>();

				_data = servicedata;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and null is returned because the cache
                // was still empty.
                AppLogs.WriteError("CatalogoDataSource.LoadData", ex.ToString());
            }

            return _data;
        }

        public async Task<IEnumerable<CatalogoSchema>> Refresh()
        {
            // Clearing the cache first makes LoadData skip its early return.
            _data = null;
            return await LoadData();
        }
    }
}
