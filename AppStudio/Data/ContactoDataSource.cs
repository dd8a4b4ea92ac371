/*
 * Serves a fixed list of three menu entries that is built once when the instance is created. Each
 * entry is a URL-type item with a title, an icon path and a target link. LoadData returns that
 * same array wrapped in a task, and Refresh just calls LoadData because there is nothing to
 * reload.
 */
using AppStudio.DataProviders;
using AppStudio.DataProviders.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppStudio.Data
{
    public class ContactoDataSource : IDataSource<MenuSchema>
    {
        /// <summary>
        /// The array is readonly, so every call returns the same instance; its targets use the
        /// tel:, mailto: and http schemes.
        /// </summary>
        readonly IEnumerable<MenuSchema> _data = new[]
        {
             new MenuSchema()
            {
                Type = @"Url",
                Title = @"Telefono",
                Icon = @"/Assets/DataImages/Item-9ce253a3-5d2c-4151-b88c-6188566638a0.png",
                Target = @"tel:5550100000"
            },
             new MenuSchema()
            {
                Type = @"Url",
                Title = @"Base de Atención",
                Icon = @"/Assets/DataImages/Item-18a79169-63d2-4418-931d-dc6f9a6be1a8.png",
                Target = @"mailto:contacto@empresa.example"
            },
             new MenuSchema()
            {
                Type = @"Url",
                Title = @"Empresa Ejemplo pagina web",
                Icon = @"/Assets/DataImages/Item-492dd772-70d2-480e-b4d5-66c89315293c.png",
                Target = @"http://www.empresa.example"
            }
        };

        public async Task<IEnumerable<MenuSchema>> LoadData()
        {
            return await Task.Run(() => _data); // Simulate I/O operation
        }

        public async Task<IEnumerable<MenuSchema>> Refresh()
        {
            return await LoadData();
        }
    }
}
