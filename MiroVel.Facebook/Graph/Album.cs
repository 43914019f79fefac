using MiroVel.Json;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MiroVel.Facebook.Graph
{
	/// <summary>
	/// Represents a Facebook album that contains a number of photos.
	/// </summary>
	public class Album
	{
		/// <summary>
		/// The raw JsonObject returned by the Facebook Graph REST API.
		/// </summary>
		public JsonObject data { get; private set; }

		/// <summary>
		/// Wraps an object already fetched, for example one item of a photos or albums list,
		/// without making a request.
		/// </summary>
		internal Album(JsonObject jo)
		{
			this.data = jo;
		}

		/// <summary>
		/// Creates a new Album by requesting one with a given ID from Facebook.
		/// </summary>
		/// <param name="id">The Facebook ID of the Album.</param>
		/// <param name="accessToken"></param>
		public Album(string id, string accessToken)
		{
			var query = new Dictionary<string, string>();
			query["access_token"] = accessToken;
			// Sends a blocking GET, so this constructor can throw FacebookException, WebException
			// or TimeoutException.
			this.data = Api.Get(id, query);
		}

		/// <summary>
		/// Gets the Facebook ID of the Album.
		/// </summary>
		public string Id {
			get
			{
					return data["id"] as string;
			}
		}

		/// <summary>
		/// Gets the Facebook user that owns the Album.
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
		/// Gets the name of the Album.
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
		/// Gets the URL for the Album.
		/// </summary>
		public string NavigateUrl {
			get
			{
				if (data["link"] != null)
					return data["link"] as string;
				return null;
			}
		}

		/// <summary>
		/// Gets the date and time that the Album was created.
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
		/// Gets the date and time that the Album was last updated.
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
		/// Gets the number of photos contained in the Album.
		/// </summary>
		public int? Count {
			get
			{
				// An explicit cast, so a "count" that the JSON library did not store as an int
				// throws InvalidCastException.
				if (data["count"] != null)
					return (int)data["count"];
				return null;
			}
		}

		/// <summary>
		/// Gets the Facebook ID of the photo that has been set as the cover photo.
		/// </summary>
		public string CoverPhotoID {
			get
			{
				if (data["cover_photo"] != null)
					return data["cover_photo"] as string;
				return null;
			}
		}

		/// <summary>
		/// Gets the description for what the Album contains.
		/// </summary>
		public string Description {
			get
			{
				if (data["description"] != null)
					return data["description"] as string;
				return null;
			}
		}

		/// <summary>
		/// Gets the location that the Album is associated with.
		/// </summary>
		public string Location {
			get
			{
				if (data["location"] != null)
					return data["location"] as string;
				return null;
			}
		}

		/// <summary>
		/// Gets the type of Album this is.
		/// </summary>
		public AlbumType? Type {
			get
			{
				if (data["type"] != null)
				{
					// Any type string not listed throws instead of returning null, so new server
					// values break this getter.
					switch (data["type"] as string)
					{
						case "profile": return AlbumType.Profile;
						case "mobile":  return AlbumType.Mobile;
						case "wall":    return AlbumType.Wall;
						case "normal":  return AlbumType.Normal;
						case "album":   return AlbumType.Album;
						default: throw new FacebookException("Unknown enum value \"" + data["type"] + "\" for field \"type\"");
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Gets a value that indicates whether the current user can upload a photo to the Album.
		/// </summary>
		public bool? CanUplaod {
			get
			{
				// Convert.ToBoolean accepts both a boolean value and the strings "true" or
				// "false".
				if (data["can_upload"] != null)
					return Convert.ToBoolean(data["can_upload"]);
				return null;
			}
		}

		/// <summary>
		/// Gets a collection of photos contained in the Album.
		/// </summary>
		/// <param name="id">The Facebook ID of the Album.</param>
		/// <param name="accessToken">The authorizing access token.</param>
		/// <returns></returns>
		public static Photo[] GetPhotos(string id, string accessToken)
		{
			// Returns only what GetConnectionObjects gives back for this connection; no paging is
			// done here.
			var data = Api.GetConnectionObjects(id, "photos", accessToken);
			var result = new Photo[data.Count];
			for (int i = 0; i < result.Length; i++) result[i] = new Photo(data[i]);
			return result;
		}

		/// <summary>
		/// Gets a collection of comments made on the Album.
		/// </summary>
		/// <param name="id">The Facebook ID of the Album.</param>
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
		/// Gets a collection of users that have liked the Album.
		/// </summary>
		/// <param name="id">The Facebook ID of the Album.</param>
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
		/// The kinds of Album.
		/// </summary>
		public enum AlbumType
		{
			/// <summary>
			/// The numbers are fixed by hand, so reordering the members does not change stored
			/// values.
			/// </summary>
			Profile = 0,
			Mobile = 1,
			Wall = 2,
			Normal = 3,
			Album = 4,
		}
	}
}
