/*
 * Deserializes sample server replies with Newtonsoft.Json and checks that the models map their
 * fields. The tests cover the item ids of a search reply, snake_case names and poster strings in a
 * detail reply, and the user in a user reply.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using QuanoRix.Downloader.Model;
using QuanoRix.Downloader.ViewModel;
using Xunit;

namespace QuanoRix.Tests
{
    public class JsonShapeTests
    {
        [Fact]
        public void SearchReplyGivesTheItemIds()
        {
            // The item ids are sent as JSON strings, and the test expects them back as the same
            // strings.
            var json = "{\"status\":1,\"info\":\"\",\"data\":{\"count\":2,\"list\":[{\"itemid\":\"11\",\"title\":\"A\"},{\"itemid\":\"12\",\"title\":\"B\"}]}}";

            var result = JsonConvert.DeserializeObject<SearchJsonResultModel>(json);

            Assert.Equal(new[] { "11", "12" }, result.Data.List.Select(q => q.Itemid));
        }

        [Fact]
        public void DetailReplyGivesPostersAsUris()
        {
            // Only poster_b is present in this reply. The JSON key play_status must land in
            // PlayStatus.
            var json = "{\"status\":1,\"data\":{\"id\":\"7\",\"cnname\":\"名字\",\"play_status\":\"连载中\",\"poster_b\":\"http://img.media-site.example/b.jpg\",\"content\":\"text\"}}";

            var detail = JsonConvert.DeserializeObject<BaseDataJsonResultModel<ResourceDetailModel>>(json).Data;

            Assert.Equal("7", detail.Id);
            Assert.Equal("名字", detail.Cnname);
            Assert.Equal("连载中", detail.PlayStatus);
            Assert.Equal(new Uri("http://img.media-site.example/b.jpg"), detail.PosterB);
            // Poster is missing from the JSON, so it stays null instead of getting an empty Uri.
            Assert.Null(detail.Poster);
        }

        [Fact]
        public void UserReplyGivesTheUser()
        {
            var json = "{\"status\":1,\"data\":{\"uid\":\"9\",\"token\":\"t\",\"nickname\":\"n\",\"group_name\":\"g\"}}";

            // GetUser builds the user from the data object. group_name is expected to land in
            // GroupName.
            var user = JsonConvert.DeserializeObject<UserViewModel.UserJsonResultModel>(json).GetUser();

            Assert.Equal("9", user.Uid);
            Assert.Equal("t", user.Token);
            Assert.Equal("n", user.Nickname);
            Assert.Equal("g", user.GroupName);
        }
    }
}
