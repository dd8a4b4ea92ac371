using System.Collections.ObjectModel;
using AppStudio;
using AppStudio.Data;
using Xunit;

// The data sources keep their addresses in static fields, as the app does: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppStudio.Tests
{
    /// <summary>The data layer against the news site replacement (run under stubs/with-news-server).</summary>
    public class DataTests
    {
        const string Feed = "http://news.example/client/get_all.php";

        [Fact]
        public async Task FeedGivesTheTwentyNewestPostsWithEveryField()
        {
            var posts = (await new DataSource1DataSource().Refresh()).ToList();

            Assert.Equal(20, posts.Count);
            Assert.Equal("1025", posts[0].PId);
            Assert.Equal("1006", posts[19].PId);
            foreach (var post in posts)
            {
                Assert.Equal(post.PId, post.Id);
                foreach (var field in new[] { post.Title, post.Teaser, post.Content, post.PermaLink, post.ImageUrl, post.ComNumber, post.PDay, post.PMonth, post.Date, post.Cats })
                {
                    Assert.False(string.IsNullOrEmpty(field));
                }
            }
            Assert.Equal("5", posts[0].ComNumber);
            Assert.Equal(posts[0].PermaLink, posts[0].GetValue("PermaLink"));
        }

        [Fact]
        public async Task MorePostsStartAtTheOffsetAndEndEmpty()
        {
            SourceMoreContent.offset = "20";
            var rest = (await new SourceMoreContent().LoadData()).Select(p => p.PId);
            Assert.Equal(new[] { "1005", "1004", "1003", "1002", "1001" }, rest);

            SourceMoreContent.offset = "25";
            Assert.Empty(await new SourceMoreContent().LoadData());
        }

        [Fact]
        public async Task PostIdGivesThatPostAloneUntilRefresh()
        {
            DataSource1DataSource._url = Feed + "?postid=1010";
            var source = new DataSource1DataSource();

            Assert.Equal("1010", Assert.Single(await source.LoadData()).PId);
            Assert.Equal(20, (await source.Refresh()).Count());
            Assert.Equal(Feed, DataSource1DataSource._url);
        }

        [Fact]
        public async Task CommentsComeInThreadOrderWithLevels()
        {
            CommentsSourse.commurl = "http://news.example/client/get_comments.php?pid=1025";
            var comments = (await new CommentsSourse().LoadData()).ToList();

            Assert.Equal(new[] { "5001", "5002", "5003", "5005", "5004" }, comments.Select(c => c.CId));
            Assert.Equal(new[] { 0, 1, 2, 1, 0 }, comments.Select(c => c.CLevel));
            Assert.Equal(new[] { null, "5001", "5002", "5001", null }, comments.Select(c => c.CParent));
            Assert.Equal("Отличная подборка & спасибо!", comments[0].CContent);
            Assert.Equal("+1", comments[2].CRating);
        }

        [Fact]
        public async Task LatestCommentsComePagedUnderTheirPosts()
        {
            var first = (await new ComListSourse().LoadData()).ToList();
            SourceMoreComListContent.compage = "2";
            var second = (await new SourceMoreComListContent().LoadData()).ToList();

            Assert.Equal("post", first[0].IType);
            Assert.Equal("comment", first[1].IType);
            Assert.Equal(first[0].PostId, first[1].PostId);
            Assert.Equal(10, first.Count(c => c.IType == "comment"));
            Assert.All(first, c => Assert.Equal(1, c.ComPage));
            Assert.All(second, c => Assert.Equal(2, c.ComPage));
            Assert.Empty(first.Where(c => c.IType == "comment").Select(c => c.ComId).Intersect(second.Select(c => c.ComId)));
        }

        [Fact]
        public void CacheKeepsTheFeed()
        {
            var feed = new ObservableCollection<RssSchema> { new RssSchema { Id = "7", PId = "7", Title = "Кэш" } };
            AppCache.AddItems("maincache", feed);

            var cached = Assert.Single(AppCache.GetItems<RssSchema>("maincache"));
            Assert.Equal("Кэш", cached.Title);
            Assert.Equal("7", cached.Id);
            Assert.Null(AppCache.GetItems<RssSchema>("nothing-cached"));
        }

        [Fact]
        public void UserSettingsAddUpdateReadRemove()
        {
            UserSettings.RemoveValue("testKey");
            Assert.True(UserSettings.AddOrUpdateValue("testKey", "first"));
            Assert.False(UserSettings.AddOrUpdateValue("testKey", "first"));
            Assert.True(UserSettings.AddOrUpdateValue("testKey", "second"));
            Assert.Equal("second", UserSettings.GetValue("testKey"));
            UserSettings.Save();

            UserSettings.RemoveValue("testKey");
            Assert.False(UserSettings.Contains("testKey"));
            Assert.Null(UserSettings.GetValue("testKey"));
        }
    }
}
