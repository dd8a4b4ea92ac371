using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppStudio.Data
{
    /// <summary>
    /// A source of items: LoadData may answer from what it already holds, Refresh goes back to the server.
    /// </summary>
    public interface IDataSource<T>
    {
        Task<IEnumerable<T>> LoadData();

        Task<IEnumerable<T>> Refresh();
    }
}
