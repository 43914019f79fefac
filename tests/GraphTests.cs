using System;
using System.Linq;
using MiroVel.Facebook;
using MiroVel.Facebook.Graph;
using Xunit;

namespace MiroVel.Tests
{
    /// <summary>
    /// The Graph wrappers, fetched and read through the Graph stand-in.
    /// </summary>
    public class GraphTests
    {
        /// <summary>
        /// One token from StandIn serves every call in this class.
        /// </summary>
        private static readonly string token = StandIn.Token;

        [Fact]
        public void UserFieldsAndConnections()
        {
            // "me" with the token resolves to the user whose id is "10".
            var ann = new User("me", token);
            Assert.Equal("10", ann.Id);
            Assert.Equal(Gender.Female, ann.Gender);
            Assert.Equal(RelationshipStatus.Complicated, ann.RelationshipStatus);
            Assert.Equal(1, ann.Timezone);
            Assert.True(ann.IsVerified);
            // UpdatedTime is converted to UTC before comparing, so the assertion holds whatever
            // the machine's time zone is.
            Assert.Equal(new DateTime(2014, 5, 1, 10, 0, 0, DateTimeKind.Utc), ann.UpdatedTime.Value.ToUniversalTime());
            Assert.Equal("Bristol", ann.Location.Name);
            Assert.Equal(new[] { "English", "French" }, ann.Languages.Select(l => l.Name));
            // No token is passed here, and the test expects the fields it reads to load anyway.
            var bob = new User("11");
            Assert.Equal(Gender.Male, bob.Gender);
            Assert.Equal(RelationshipStatus.Married, bob.RelationshipStatus);
            // Three users cover three RelationshipStatus values, so each mapped string is checked.
            Assert.Equal(RelationshipStatus.Seperated, new User("12").RelationshipStatus);

            // Each static Get method returns an indexable array of wrappers for the named
            // connection.
            Assert.Equal("Holiday", User.GetAlbums("10", token)[0].Name);
            Assert.Equal("Launch party", User.GetEvents("10", token)[0].Name);
            Assert.Contains(User.GetFeed("10", token), p => p.Message == "Happy birthday");
            Assert.Equal("New job today", User.GetHome("10", token)[0].Message);
            Assert.Equal("Hello world", User.GetPosts("10", token)[0].Message);
            Assert.Equal(new[] { "Bob Stone", "Cara Diaz" }, User.GetFriends("10", token).Select(f => f.Name));
            Assert.Equal(2, User.GetGroups("10", token)[0].BookmarkOrder);
            // Permissions come back as plain names, in the order the test lists them.
            Assert.Equal(new[] { "installed", "read_stream", "publish_actions" }, User.GetPermissions("10", token));
            Assert.Equal("Restaurant/cafe", User.GetLikes("10", token)[0].Category);
            Assert.Equal("Tide tables", User.GetLinks("10", token)[0].Name);
            Assert.Equal("Knots", User.GetNotes("10", token)[0].Title);
            Assert.Equal("Beach", User.GetPhotos("10", token)[0].Name);
            Assert.Equal("At the beach", User.GetStatuses("10", token)[0].Message);
            // Videos are read through the raw data dictionary rather than through a typed
            // property.
            Assert.Equal("Tacking practice", User.GetVideos("10", token)[0].data["description"]);
        }

        [Fact]
        public void UserCreatesAlbumsNotesAndStatuses()
        {
            // CreateAlbum returns a request; GetResponse sends it and yields the new album's id,
            // which the later reads look up.
            var album = User.CreateAlbum("me", token, "Regatta", "Race week").GetResponse();
            Assert.Contains(User.GetAlbums("me", token), a => a.Id == album && a.Name == "Regatta");
            Assert.Equal("Race week", new Album(album, token).Description);
            var note = User.CreateNote("me", token, "Crew", "Six aboard").GetResponse();
            Assert.Equal("Six aboard", new Note(note, token).Body);
            var status = User.CreateStatus("me", token, "Back ashore").GetResponse();
            // Single also checks that the new status appears in the feed exactly once.
            var post = User.GetFeed("me", token).Single(p => p.Id == status);
            Assert.Equal("Back ashore", post.Message);
            // The post's Owner is resolved to the user who posted it.
            Assert.Equal("Ann Lee", post.Owner.Name);
            Assert.Equal("Back ashore", User.GetStatuses("me", token).Single(s => s.Id == status).Message);
        }

        [Fact]
        public void UnknownPrivacyTextThrows()
        {
            var id = User.CreateNote("me", token, "x", "y").GetResponse();
            // A raw POST with access_token and privacy sets the text "open" on the new note,
            // bypassing the typed wrappers.
            FacebookRequest.CreatePost(id, new System.Collections.Generic.Dictionary<string, string> { { "access_token", token }, { "privacy", "open" } }).GetResponse();
            // Reading Privacy through an Event wrapper is expected to throw FacebookException for
            // that unrecognised text.
            Assert.Throws<FacebookException>(() => new Event(id, token).Privacy);
        }

        [Fact]
        public void AlbumPhotoAndTags()
        {
            var album = new Album("200", token);
            Assert.Equal(Album.AlbumType.Normal, album.Type);
            Assert.Equal(2, album.Count);
            Assert.Equal("Ann Lee", album.Owner.Name);
            Assert.Equal(new[] { "Beach", "Harbour at dusk" }, Album.GetPhotos("200", token).Select(p => p.Name));
            Assert.Equal("Great album", Album.GetComments("200", token)[0].Message);
            Assert.Equal("Bob Stone", Album.GetLikes("200", token)[0].Name);

            var photo = new Photo("210", token);
            Assert.Equal(640, photo.Width);
            // Assert.Single both checks that the photo has exactly one tag and returns it.
            var tag = Assert.Single(photo.Tags);
            Assert.Equal("Bob Stone", tag.Name);
            // Tag coordinates keep their fractional parts, as 40.5 here and 20.25 below show.
            Assert.Equal(40.5, tag.X);
            Assert.Equal(20.25, Photo.GetTags("210", token)[0].Y);
            Assert.Equal("Lovely light", Photo.GetComments("210", token)[0].Message);
            Assert.Equal("Cara Diaz", Photo.GetLikes("210", token)[0].Name);
        }

        [Fact]
        public void PostsStatusesAndComments()
        {
            var post = new Post("300", token);
            // The status type string maps to MobileStatusUpdate.
            Assert.Equal(Post.PostStatusType.MobileStatusUpdate, post.StatusType);
            Assert.Equal("Harbour App", post.Aplication.Name);
            Assert.Equal("Bristol", post.Place.Location.City);
            Assert.Equal("Comment", post.Actions[0].Name);
            // Likes and Comments are read as arrays embedded in the post itself, separately from
            // the static getters below.
            Assert.Equal(2, post.Likes.Length);
            Assert.Equal("Welcome!", post.Comments[0].Message);
            // Post 301 names its target user through Targets.
            Assert.Equal("Ann Lee", new Post("301", token).Targets[0].Name);
            Assert.Equal("Welcome!", Post.GetComments("300", token)[0].Message);
            Assert.Equal(2, Post.GetLikes("300", token).Length);
            Assert.Equal("Worth reading", Post.GetSharedposts("300", token)[0].Message);

            var status = new Status("310", token);
            Assert.Equal("Porthmeor", status.Place.Name);
            Assert.Equal("Bob Stone", status.Likes[0].Name);
            Assert.Equal("Enjoy", Status.GetComments("310", token)[0].Message);
            Assert.Equal("Bob Stone", Status.GetLikes("310", token)[0].Name);
            // Assert.Empty needs a non-null collection, so a status without shared posts must
            // yield an empty array, not null.
            Assert.Empty(Status.GetSharedposts("310", token));
            // The same id "310" also reads as a StatusMessage.
            var message = new StatusMessage("310", token);
            Assert.Equal("At the beach", message.Message);
            Assert.Equal("Enjoy", message.Comments[0].Message);
            Assert.Equal("Enjoy", StatusMessage.GetComments("310", token)[0].Message);
            Assert.Equal("Bob Stone", StatusMessage.GetLikes("310", token)[0].Name);

            var comment = new Comment("250", token);
            Assert.Equal(1, comment.LikesCount);
            Assert.True(comment.IsRemovable);
            Assert.False(comment.HasLiked);
            Assert.Equal("Ann Lee", Comment.GetLikes("250", token)[0].Name);
            Assert.Empty(Comment.GetComments("250", token));
            // Update returns a request whose response is a bool; reloading the comment shows the
            // new message stored.
            Assert.True(Comment.Update("250", token, "Great album!").GetResponse());
            Assert.Equal("Great album!", new Comment("250", token).Message);
        }

        [Fact]
        public void LinksNotesAndNotifications()
        {
            var link = new Link("400", token);
            Assert.Equal("http://sailing.example/tides", link.SharedUrl);
            Assert.Equal("10", link.Owner.Id);
            Assert.Equal("Ann Lee", link.Owner.Name);
            Assert.Equal("Useful link", link.Comments[0].Message);
            Assert.Equal("Useful link", Link.GetComments("400", token)[0].Message);
            Assert.Empty(Link.GetLikes("400", token));

            // Constructed without a token, like the other public reads.
            var note = new Note("450");
            Assert.Equal("Knots", note.Title);
            Assert.Equal("Good notes", Note.GetComments("450", token)[0].Message);
            Assert.Equal("Bob Stone", Note.GetLikes("450", token)[0].Name);

            var notification = new Notification("460", token);
            Assert.Equal("Bob Stone", notification.Sender.Name);
            Assert.Equal("Ann Lee", notification.Receiver.Name);
            Assert.Equal("Happy birthday", notification.Message);
            Assert.True(notification.IsUnread);
            Assert.Equal("Wall", notification.Application.Name);
        }

        [Fact]
        public void EventsGroupsAndPages()
        {
            var ev = new Event("500", token);
            Assert.Equal(OrganizationPrivacy.Open, ev.Privacy);
            Assert.Equal("Bristol", ev.Venue.City);
            Assert.False(ev.IsDateOnly);
            Assert.Equal("See you all there", Event.GetFeed("500", token)[0].Message);
            // Each RSVP getter returns only the matching invitees, and Single checks there is
            // exactly one.
            Assert.Equal(Rsvp.Attending, Event.GetAttending("500", token).Single().RsvpStatus);
            Assert.Equal(Rsvp.Maybe, Event.GetMaybe("500", token).Single().RsvpStatus);
            Assert.Equal("Cara Diaz", Event.GetDeclined("500", token).Single().Name);
            Assert.Equal(Rsvp.NotReplied, Event.GetNoreply("500", token).Single().RsvpStatus);
            // The four RSVP lists above hold one invitee each, so 1 + 1 + 1 + 1 gives the 4
            // invited.
            Assert.Equal(4, Event.GetInvited("500", token).Length);
            Assert.Equal("Crowd at the launch", Event.GetPhotos("500", token)[0].Name);
            // Event videos also come back through the raw data dictionary.
            Assert.Equal("801", Event.GetVideos("500", token)[0].data["id"]);

            var group = new Group("600", token);
            // The group's privacy is parsed into the same OrganizationPrivacy enum that events
            // use.
            Assert.Equal(OrganizationPrivacy.Closed, group.GroupPrivacy);
            Assert.True(group.IsNewVersion);
            Assert.Equal("Race on Sunday", Group.GetFeed("600", token)[0].Message);
            // IsAdministrator is a bool? per member, compared in member order.
            Assert.Equal(new bool?[] { true, false }, Group.GetMembers("600", token).Select(m => m.IsAdministrator));

            // Page 700 is read without a token.
            var page = new Page("700");
            Assert.Equal(120, page.LikesCount);
            Assert.True(page.CanPost);
            Assert.Equal("Open late on Fridays", Page.GetFeed("700", token)[0].Message);
            Assert.Equal("Open late on Fridays", Page.GetPosts("700", token)[0].Message);
            Assert.Equal("Menu", Page.GetLinks("700", token)[0].Name);
            Assert.Equal("Our menu", Page.GetAlbums("700", token)[0].Name);
            Assert.Equal("Breakfast", Page.GetPhotos("700", token)[0].Name);
            Assert.Equal("802", Page.GetVideos("700", token)[0].data["id"]);
        }
    }
}
