using System.Threading.Tasks;
using AppStudio.Data;

namespace AppStudio
{
    /// <summary>
    /// Screen models of the post page: the post's section and its comments.
    /// </summary>
    public class PostViewModels : BindableBase
    {
        private Section1ViewModel _postModel;
        private SectionCommViewModel _commModel;

        public Section1ViewModel PostModel
        {
            get { return _postModel; }
            set { SetProperty(ref _postModel, value); }
        }

        public SectionCommViewModel CommModel
        {
            get { return _commModel ?? (_commModel = new SectionCommViewModel()); }
        }

        public void SetPostViewType(ViewTypes viewType)
        {
            PostModel.ViewType = viewType;
        }

        public void SetCommViewType(ViewTypes viewType)
        {
            CommModel.ViewType = viewType;
        }

        /// <summary>
        /// Loads the comments of the selected post.
        /// </summary>
        public async Task LoadData(bool isNetworkAvailable)
        {
            await CommModel.LoadItems(isNetworkAvailable);
        }

        /// <summary>
        /// Loads the one post its data source points at, from there alone and not cached, then its comments.
        /// </summary>
        public async Task LoadOnePost(bool isNetworkAvailable)
        {
            await PostModel.LoadMore(isNetworkAvailable);
            await CommModel.LoadItems(isNetworkAvailable);
        }
    }
}
