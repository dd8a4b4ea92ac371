/*
 * Fetches team records from the service data provider named by the app and data source constants.
 * It caches the first successful result so later calls skip the network, and Refresh drops the
 * cache and loads again.
 */
using AppStudio.DataProviders;
using AppStudio.DataProviders.Core;
using AppStudio.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppStudio.Data
{
    public class EquipoDataSource : IDataSource<EquipoSchema>
    {
        const string _appId = "YOUR_APP_ID";
        const string _dataSourceName = "YOUR_EQUIPO_DATASOURCE_ID";

		IEnumerable<EquipoSchema> _data;
        public async Task<IEnumerable<EquipoSchema>> LoadData()
        {
            if (_data != null)
                return _data;

			try
            {
				var schemaProvider = new ServiceDataProvider(_appId, _dataSourceName);

				var servicedata = await schemaProvider.Load<EquipoSchema>();

				_data = servicedata;
            }
            catch (Exception ex)
            {
                // On failure the error is logged and LoadData returns null, because the cache is
                // still empty.
                AppLogs.WriteError("EquipoDataSource.LoadData", ex.ToString());
            }

            return _data;
        }

        public async Task<IEnumerable<EquipoSchema>> Refresh()
        {
            _data = null;
            return await LoadData();
        }
    }
}
