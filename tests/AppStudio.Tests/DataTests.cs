/*
 * Exercises the data layer directly, without any page: the posts source, the comments source and
 * the user settings store. The post and comment sources read their address from static fields, so
 * each test sets that field before it creates a source, and the assembly-wide switch below stops
 * tests from overlapping on those fields. The assertions pin the feed size, the thread order and
 * the settings return values that the page tests depend on.
 */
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
        public async Task PostIdGivesThatPostAloneUntilRefresh()
        {
            // The postid query asks for one post only. Refresh is then expected to drop the query
            // from the static field, so this source and any later one load the full 20-post feed.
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

            // The order is depth-first. 5002 replies to 5001 and 5003 replies to 5002, so both
            // come before 5005, the second reply to 5001. 5004 is a second top-level comment and
            // comes last, and the levels and parents below trace the same tree.
            Assert.Equal(new[] { "5001", "5002", "5003", "5005", "5004" }, comments.Select(c => c.CId));
            Assert.Equal(new[] { 0, 1, 2, 1, 0 }, comments.Select(c => c.CLevel));
            Assert.Equal(new[] { null, "5001", "5002", "5001", null }, comments.Select(c => c.CParent));
            Assert.Equal("Отличная подборка & спасибо!", comments[0].CContent);
            Assert.Equal("+1", comments[2].CRating);
        }

        [Fact]
        public void UserSettingsAddUpdateReadRemove()
        {
            // Settings persist between runs, so the key is removed first. The first add then
            // returns true, adding the same value again returns false, and a changed value returns
            // true.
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
