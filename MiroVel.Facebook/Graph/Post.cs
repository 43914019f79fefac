using MiroVel.Json;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MiroVel.Facebook.Graph
{
	/// <summary>
	/// Represents a Facebook Post object.
	/// </summary>
	public class Post
	{
		/// <summary>
		/// The raw JsonObject returned by the Facebook Graph REST API.
		/// </summary>
		public JsonObject data { get; private set; }

		/// <summary>
		/// Wraps an object already fetched, such as an item from a feed or from GetSharedposts.
		/// </summary>
		internal Post(JsonObject jo)
		{
			this.data = jo;
		}

		/// <summary>
		/// Creates a new Post by requesting one with a given ID from Facebook.
		/// </summary>
		/// <param name="id">The Facebook ID of the Post.</param>
		/// <param name="accessToken"></param>
		public Post(string id, string accessToken)
		{
			var query = new Dictionary<string, string>();
			query["access_token"] = accessToken;
			// Sends a blocking GET, so building a Post this way can throw request and timeout
			// exceptions.
			this.data = Api.Get(id, query);
		}

		/// <summary>
		/// Gets the Facebook ID of the Post.
		/// </summary>
		public string Id {
			get
			{
					return data["id"] as string;
			}
		}

		/// <summary>
		/// Gets the Facebook user that created the Post.
		/// </summary>
		public NameIdPair Owner {
			get
			{
				if (data["from"] != null)
					return new NameIdPair(data["from"] as JsonObject);
				return null;
			}
		}

		/// <summary>
		/// Gets the Facebook users that the post is directed at.
		/// </summary>
		public NameIdPair[] Targets {
			get
			{
				if (data["to"] != null)
				{
					// "to" holds a wrapper object whose "data" array lists the users; a "to" with
					// no "data" array throws NullReferenceException.
					var items = (data["to"] as JsonObject)["data"] as JsonArray;
					var result = new NameIdPair[items.Count];
					for (int i = 0; i < result.Length; i++) result[i] = new NameIdPair(items[i] as JsonObject);
					return result;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the actions that are possible to be performed on the Post.
		/// </summary>
		public PostAction[] Actions {
			get
			{
				if (data["actions"] != null)
				{
					// Unlike "to", "actions" is a plain array rather than an object with a "data"
					// member.
					var items = data["actions"] as JsonArray;
					var result = new PostAction[items.Count];
					for (int i = 0; i < result.Length; i++) result[i] = new PostAction(items[i] as JsonObject);
					return result;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the app that the Post came from.
		/// </summary>
		public NameIdPair Aplication {
			get
			{
				if (data["application"] != null)
					return new NameIdPair(data["application"] as JsonObject);
				return null;
			}
		}

		/// <summary>
		/// Gets the date and time that the Post was created.
		/// </summary>
		public DateTime? CreatedTime {
			get
			{
				// Parsed with the invariant culture so the result does not depend on the device
				// locale.
				if (data["created_time"] != null)
					return DateTime.Parse(data["created_time"] as string, CultureInfo.InvariantCulture);
				return null;
			}
		}

		/// <summary>
		/// Gets the URL of the icon for the media type of the Post (e.g., video).
		/// </summary>
		public string IconUrl {
			get
			{
				if (data["icon"] != null)
					return data["icon"] as string;
				return null;
			}
		}

		/// <summary>
		/// Gets the URL of the link attached to the Post.
		/// </summary>
		public string LinkedUrl {
			get
			{
				if (data["link"] != null)
					return data["link"] as string;
				return null;
			}
		}

		/// <summary>
		/// Gets the message for the Post.
		/// </summary>
		public string Message {
			get
			{
				if (data["message"] != null)
					return data["message"] as string;
				return null;
			}
		}

		/// <summary>
		/// Gets the Facebook ID of the object for the Post.
		/// </summary>
		public string ObjectId {
			get
			{
				if (data["object_id"] != null)
					return data["object_id"] as string;
				return null;
			}
		}

		/// <summary>
		/// Gets the location that the Post is associated with.
		/// </summary>
		public Place Place {
			get
			{
				if (data["place"] != null)
					return new Place(data["place"] as JsonObject);
				return null;
			}
		}

		/// <summary>
		/// Gets the URL of the media for the Post.
		/// </summary>
		public string PictureUrl {
			get
			{
				if (data["picture"] != null)
					return data["picture"] as string;
				return null;
			}
		}

		/// <summary>
		/// Gets the enum for the type of Post.
		/// </summary>
		public PostStatusType? StatusType {
			get
			{
				if (data["status_type"] != null)
				{
					// Any status_type not listed throws FacebookException rather than returning
					// null.
					switch (data["status_type"] as string)
					{
						case "mobile_status_update": return PostStatusType.MobileStatusUpdate;
						case "wall_post":            return PostStatusType.WallPost;
						case "created_note":         return PostStatusType.CreatedNote;
						case "created_group":        return PostStatusType.CreatedGroup;
						case "created_event":        return PostStatusType.CreatedEvent;
						case "added_photos":         return PostStatusType.AddedPhotos;
						case "added_video":          return PostStatusType.AddedVideo;
						case "published_story":      return PostStatusType.PublishedStory;
						case "shared_story":         return PostStatusType.SharedStory;
						case "app_created_story":    return PostStatusType.AppCreatedStory;
						case "tagged_in_photo":      return PostStatusType.TaggedInPhoto;
						case "approved_friend":      return PostStatusType.ApprovedFriend;
						default: throw new FacebookException("Unknown enum value \"" + data["status_type"] + "\" for field \"status_type\"");
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the text for a story-type Post.
		/// </summary>
		public string Story {
			get
			{
				if (data["story"] != null)
					return data["story"] as string;
				return null;
			}
		}

		/// <summary>
		/// Gets the date and time that the Post was last updated.
		/// </summary>
		public DateTime? UpdatedTime {
			get
			{
				if (data["updated_time"] != null)
					return DateTime.Parse(data["updated_time"] as string, CultureInfo.InvariantCulture);
				return null;
			}
		}

		/// <summary>
		/// Gets the Facebook users that are "with" (i.e. were present during the posting of the Post).
		/// </summary>
		public NameIdPair[] WithTags {
			get
			{
				if (data["with_tags"] != null)
				{
					// Uses the same wrapper-object layout as "to": the users are inside "data".
					var items = (data["with_tags"] as JsonObject)["data"] as JsonArray;
					var result = new NameIdPair[items.Count];
					for (int i = 0; i < result.Length; i++) result[i] = new NameIdPair(items[i] as JsonObject);
					return result;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets a collection of comments made on the Post.
		/// </summary>
		public Comment[] Comments {
			get
			{
				if (data["comments"] != null)
				{
					// Holds only the comments returned with the post itself; GetComments requests
					// the comments connection separately.
					var items = (data["comments"] as JsonObject)["data"] as JsonArray;
					var result = new Comment[items.Count];
					for (int i = 0; i < result.Length; i++) result[i] = new Comment(items[i] as JsonObject);
					return result;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets a collection of users that have liked the Post.
		/// </summary>
		public NameIdPair[] Likes {
			get
			{
				if (data["likes"] != null)
				{
					// Holds only the likes returned with the post itself; GetLikes requests the
					// likes connection separately.
					var items = (data["likes"] as JsonObject)["data"] as JsonArray;
					var result = new NameIdPair[items.Count];
					for (int i = 0; i < result.Length; i++) result[i] = new NameIdPair(items[i] as JsonObject);
					return result;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets a collection of replies made to the Post.
		/// </summary>
		/// <param name="id">The Facebook ID of the Post.</param>
		/// <param name="accessToken">The authorizing access token.</param>
		/// <returns></returns>
		public static Comment[] GetComments(string id, string accessToken)
		{
			var data = Api.GetConnectionObjects(id, "comments", accessToken);
			var result = new Comment[data.Count];
			for (int i = 0; i < result.Length; i++) result[i] = new Comment(data[i]);
			return result;
		}

		/// <summary>
		/// Gets a collection of users that have liked the Post.
		/// </summary>
		/// <param name="id">The Facebook ID of the Post.</param>
		/// <param name="accessToken">The authorizing access token.</param>
		/// <returns></returns>
		public static NameIdPair[] GetLikes(string id, string accessToken)
		{
			var data = Api.GetConnectionObjects(id, "likes", accessToken);
			var result = new NameIdPair[data.Count];
			for (int i = 0; i < result.Length; i++) result[i] = new NameIdPair(data[i]);
			return result;
		}

		/// <summary>
		/// Gets a collection of posts that have been shared in response to the Post.
		/// </summary>
		/// <param name="id">The Facebook ID of the Post.</param>
		/// <param name="accessToken">The authorizing access token.</param>
		/// <returns></returns>
		public static Post[] GetSharedposts(string id, string accessToken)
		{
			// Each shared post is wrapped as an ordinary Post, so all its getters apply.
			var data = Api.GetConnectionObjects(id, "sharedposts", accessToken);
			var result = new Post[data.Count];
			for (int i = 0; i < result.Length; i++) result[i] = new Post(data[i]);
			return result;
		}

		/// <summary>
		/// Represents an action that is possible to be performed on a Post.
		/// </summary>
		public class PostAction
		{
			/// <summary>
			/// The raw JsonObject returned by the Facebook Graph REST API.
			/// </summary>
			public JsonObject data { get; private set; }

			internal PostAction(JsonObject jo)
			{
				this.data = jo;
			}

			/// <summary>
			/// The text for the action.
			/// </summary>
			public string Name {
				get
				{
					if (data["name"] != null)
						return data["name"] as string;
					return null;
				}
			}

			/// <summary>
			/// The URL for the action.
			/// </summary>
			public string Url {
				get
				{
					// The URL is read from the "link" field, not from a field named "url".
					if (data["link"] != null)
						return data["link"] as string;
					return null;
				}
			}
		}

		/// <summary>
		/// The kinds of Post.
		/// </summary>
		public enum PostStatusType
		{
			/// <summary>
			/// The numbers are fixed by hand, so reordering the members does not change stored
			/// values.
			/// </summary>
			MobileStatusUpdate = 0,
			WallPost = 1,
			CreatedNote = 2,
			CreatedGroup = 3,
			CreatedEvent = 4,
			AddedPhotos = 5,
			AddedVideo = 6,
			PublishedStory = 7,
			SharedStory = 8,
			AppCreatedStory = 9,
			TaggedInPhoto = 10,
			ApprovedFriend = 11,
		}
	}
}
