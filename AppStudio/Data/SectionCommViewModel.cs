/*
 * View model for a comment list: it gives ViewComListBase<ComSchema> a CommentsSourse data source
 * and an empty cache key. It shows the go-to-source action only in detail view and refresh only in
 * list view, and selecting an item navigates nowhere.
 */
using System.Collections.Generic;
using AppStudio.Data;
using System.Windows;

namespace AppStudio.Data
{
    public class SectionCommViewModel : ViewComListBase<ComSchema>
    {
        protected override string CacheKey
        {
            get { return ""; }
        }

        protected override IDataSource<ComSchema> CreateDataSource()
        {
            return new CommentsSourse();
        }

        public override bool IsGoToSourceVisible
        {
            get { return base.ViewType == ViewTypes.Detail; }
        }

        public override bool IsRefreshVisible
        {
            get { return base.ViewType == ViewTypes.List; }
        }
        protected override void NavigateToSelectedItem()
        {
        }
    }
}
