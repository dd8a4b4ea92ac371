/*
 * Holds the two comment-list models of the latest-comments page and passes each call on to them.
 * LoadData fills the first page through CListModel, and LoadMore asks CListMoreModel for the next
 * page. Both models are created on first access and then kept, so a view type set before loading
 * stays on the same instances that load later.
 */
using System.Threading.Tasks;
using AppStudio.Data;

namespace AppStudio
{
    /// <summary>
    /// Screen models of the latest-comments page: the list shown and the next page loaded into it.
    /// </summary>
    public class ComListViewModels : BindableBase
    {
        private SectionComListViewModel _cListModel;
        private SectionMoreComListContent _cListMoreModel;

        public SectionComListViewModel CListModel
        {
            get { return _cListModel ?? (_cListModel = new SectionComListViewModel()); }
        }

        public SectionMoreComListContent CListMoreModel
        {
            get { return _cListMoreModel ?? (_cListMoreModel = new SectionMoreComListContent()); }
        }

        /// <summary>
        /// Sets both models together, so the first page and the next one are shown in the same way.
        /// </summary>
        public void SetComListViewType(ViewTypes viewType)
        {
            CListModel.ViewType = viewType;
            CListMoreModel.ViewType = viewType;
        }

        public async Task LoadData(bool isNetworkAvailable)
        {
            await CListModel.LoadItems(isNetworkAvailable);
        }

        public async Task LoadMore(bool isNetworkAvailable)
        {
            await CListMoreModel.LoadMore(isNetworkAvailable);
        }
    }
}
