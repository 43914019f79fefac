/*
 * Wraps one user's JSON object and converts its fields each time a property is read, into strings,
 * nullable numbers, dates, enums and NameIdPair wrappers. An instance either wraps an object that
 * is already parsed, or fetches the id through Api.Get, with or without an access_token argument.
 * The static methods need only an id and a token. The Get methods turn each object of a named
 * connection into an array of wrappers. The Create methods build a FacebookRequest<string> that
 * posts form arguments to a path relative to the id.
 */
using MiroVel.Json;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// Keeps no copy of any field: every property looks data up again, and each property that
    /// returns a wrapper builds a new instance on every read.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Assigned only by the constructors because the setter is private; it is public so callers
        /// can read fields that have no property.
        /// </summary>
        public JsonObject data { get; private set; }
        
        /// <summary>
        /// Makes no call to Api. Being internal, it lets only code in this assembly wrap an object
        /// that is already parsed, as GetFriends and the other connection readers in the document
        /// do for their own types.
        /// </summary>
        internal User(JsonObject jo)
        {
            data = jo;
            return;
        }
        
        /// <summary>
        /// Fetches the object for id and passes the token as the single access_token argument.
        /// </summary>
        public User(string id, string accessToken)
        {
            var args = new Dictionary<string, string>();
            args["access_token"] = accessToken;
            data = Api.Get(id, args);
            return;
        }
        
        /// <summary>
        /// Calls Api.Get with no argument dictionary, unlike the overload above that adds
        /// access_token.
        /// </summary>
        public User(string id)
        {
            data = Api.Get(id);
            return;
        }
        
        public string Id
        {
            // `as string` gives null for a null value and for any value that is not a string, so
            // none of the plain string properties throws on a type mismatch.
            get { return data["id"] as string; }
        }
        
        public string Name
        {
            get { return data["name"] as string; }
        }
        
        public string FirstName
        {
            get { return data["first_name"] as string; }
        }
        
        public string MiddleName
        {
            get { return data["middle_name"] as string; }
        }
        
        public string LastName
        {
            get { return data["last_name"] as string; }
        }
        
        public string Username
        {
            get { return data["username"] as string; }
        }
        
        /// <summary>
        /// Maps the exact lowercase text: "female" gives Female and "male" gives Male. A string
        /// switch compares case-sensitively, so "Male" or any other text throws FacebookException.
        /// A non-string value becomes null through `as string` and also reaches the throw. Only a
        /// null field returns null.
        /// </summary>
        public Gender? Gender
        {
            get
            {
                if (data["gender"] != null)
                {
                    switch (data["gender"] as string)
                    {
                        case "female":
                            {
                                return Graph.Gender.Female;
                            }
                        case "male":
                            {
                                return Graph.Gender.Male;
                            }
                        default:
                            {
                                // ToString runs on the original value, which the outer check
                                // proved non-null, so the message shows that value even when it
                                // was not a string.
                                throw new FacebookException("Unknown enum value \"" + data["gender"].ToString() + "\" for field \"gender\"");
                            }
                    }
                }
                else
                {
                    return (Gender?)null;
                }
            }
        }
        
        public string NavigateUrl
        {
            get { return data["link"] as string; }
        }
        
        public string Locale
        {
            get { return data["locale"] as string; }
        }
        
        public string Email
        {
            get { return data["email"] as string; }
        }
        
        /// <summary>
        /// The (int) cast unboxes, so it succeeds only when the stored value is a boxed int. A
        /// boxed long or double throws InvalidCastException rather than being converted.
        /// </summary>
        public int? Timezone
        {
            get
            {
                if (data["timezone"] != null)
                    return ((int)data["timezone"]);
                else
                    return (int?)null;
            }
        }
        
        /// <summary>
        /// Convert.ToBoolean accepts a bool, the strings "True" or "False" in any case, or a
        /// number, where any non-zero value gives true.
        /// </summary>
        public bool? IsVerified
        {
            get
            {
                if (data["verified"] != null)
                    return Convert.ToBoolean(data["verified"]);
                else
                    return (bool?)null;
            }
        }
        
        /// <summary>
        /// Parses with the invariant culture, so the same text gives the same DateTime on every
        /// machine. Unparsable text throws FormatException. A non-string value becomes null through
        /// `as string`, and DateTime.Parse then throws ArgumentNullException.
        /// </summary>
        public DateTime? UpdatedTime
        {
            get
            {
                if (data["updated_time"] != null)
                    return DateTime.Parse(data["updated_time"] as string, CultureInfo.InvariantCulture);
                else
                    return (DateTime?)null;
            }
        }
        
        public string Biography
        {
            get { return data["bio"] as string; }
        }
        
        /// <summary>
        /// If the field is not a JsonObject, `as JsonObject` hands null to the NameIdPair
        /// constructor.
        /// </summary>
        public NameIdPair Location
        {
            get
            {
                if (data["location"] != null)
                    return new NameIdPair(data["location"] as JsonObject);
                else
                    return null;
            }
        }
        
        public NameIdPair Hometown
        {
            get
            {
                if (data["hometown"] != null)
                    return new NameIdPair(data["hometown"] as JsonObject);
                else
                    return null;
            }
        }
        
        public string PoliticalView
        {
            get { return data["political"] as string; }
        }
        
        public string Religion
        {
            get { return data["religion"] as string; }
        }
        
        /// <summary>
        /// Expects a plain array, not an object wrapping a data array as Photo.Tags does. The
        /// result has one NameIdPair per entry in the same order, so an empty array gives a
        /// zero-length result while a null field gives null. A value that is not a JsonArray leaves
        /// objs null, and objs.Count then throws NullReferenceException.
        /// </summary>
        public NameIdPair[] Languages
        {
            get
            {
                if (data["languages"] != null)
                {
                    var objs = (data["languages"] as JsonArray);
                    var array = new NameIdPair[objs.Count];
                    for (int i = 0; i < array.Length; i++)
                    {
                        array[i] = new NameIdPair(objs[i] as JsonObject);
                    }
                    return array;
                }
                else
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Matches the whole text exactly: "In an open relationship" gives Open and "It's
        /// complicated" gives Complicated. Any other text, including one that differs only in case,
        /// throws FacebookException naming the value. A null field returns null.
        /// </summary>
        public RelationshipStatus? RelationshipStatus
        {
            get
            {
                if (data["relationship_status"] != null)
                {
                    switch (data["relationship_status"] as string)
                    {
                        case "Single":
                            {
                                return Graph.RelationshipStatus.Single;
                            }
                        case "In a relationship":
                            {
                                return Graph.RelationshipStatus.InRelationship;
                            }
                        case "Engaged":
                            {
                                return Graph.RelationshipStatus.Engaged;
                            }
                        case "Married":
                            {
                                return Graph.RelationshipStatus.Married;
                            }
                        case "It's complicated":
                            {
                                return Graph.RelationshipStatus.Complicated;
                            }
                        case "In an open relationship":
                            {
                                return Graph.RelationshipStatus.Open;
                            }
                        case "Widowed":
                            {
                                return Graph.RelationshipStatus.Widowed;
                            }
                        case "Separated":
                            {
                                return Graph.RelationshipStatus.Seperated;
                            }
                        case "Divorced":
                            {
                                return Graph.RelationshipStatus.Divorced;
                            }
                        case "In a civil union":
                            {
                                return Graph.RelationshipStatus.CivilUnion;
                            }
                        case "In a domestic partnership":
                            {
                                return Graph.RelationshipStatus.DomesticPartnership;
                            }
                        default:
                            {
                                throw new FacebookException("Unknown enum value \"" + data["relationship_status"].ToString() + "\" for field \"relationship_status\"");
                            }
                    }
                }
                else
                {
                    return (RelationshipStatus?)null;
                }
            }
        }
        
        /// <summary>
        /// Every connection reader in this class follows the same steps. It fetches the named
        /// connection of id with the token and allocates an array of exactly objs.Count. It then
        /// wraps each object in the order returned, so an empty connection yields an empty array,
        /// never null.
        /// </summary>
        public static Album[] GetAlbums(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "albums", accessToken);
            var array = new Album[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new Album(objs[i]);
            }
            return array;
        }
        
        public static Event[] GetEvents(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "events", accessToken);
            var array = new Event[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new Event(objs[i]);
            }
            return array;
        }
        
        /// <summary>
        /// GetFeed, GetHome and GetPosts differ only in the connection name ("feed", "home" or
        /// "posts"); all three return Post wrappers.
        /// </summary>
        public static Post[] GetFeed(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "feed", accessToken);
            var array = new Post[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new Post(objs[i]);
            }
            return array;
        }
        
        /// <summary>
        /// Friends come back as NameIdPair values, not User instances, so each holds only what its
        /// connection entry carries; constructing a User from an entry's id fetches the full
        /// object.
        /// </summary>
        public static NameIdPair[] GetFriends(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "friends", accessToken);
            var array = new NameIdPair[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new NameIdPair(objs[i]);
            }
            return array;
        }
        
        public static GroupBookmark[] GetGroups(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "groups", accessToken);
            var array = new GroupBookmark[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new GroupBookmark(objs[i]);
            }
            return array;
        }
        
        /// <summary>
        /// Reads only the first object of the permissions connection and returns its keys in
        /// enumeration order, dropping their values; an object with keys a and b gives ["a", "b"]
        /// whatever they map to. The array is sized from jo.Count and filled by foreach, so the two
        /// counts must agree.
        /// </summary>
        public static string[] GetPermissions(string id, string accessToken)
        {
            var jo = Api.GetConnectionObjects(id, "permissions", accessToken)[0];
            var array = new string[jo.Count];
            int i = 0;
            foreach (var kvp in jo)
            {
                array[i++] = kvp.Key;
            }
            return array;
        }
        
        public static Post[] GetHome(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "home", accessToken);
            var array = new Post[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new Post(objs[i]);
            }
            return array;
        }
        
        /// <summary>
        /// Entries become LikedPage wrappers, whereas Photo.GetLikes, Post.GetLikes and
        /// StatusMessage.GetLikes return NameIdPair values.
        /// </summary>
        public static LikedPage[] GetLikes(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "likes", accessToken);
            var array = new LikedPage[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new LikedPage(objs[i]);
            }
            return array;
        }
        
        public static Link[] GetLinks(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "links", accessToken);
            var array = new Link[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new Link(objs[i]);
            }
            return array;
        }
        
        public static Note[] GetNotes(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "notes", accessToken);
            var array = new Note[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new Note(objs[i]);
            }
            return array;
        }
        
        public static Post[] GetPosts(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "posts", accessToken);
            var array = new Post[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new Post(objs[i]);
            }
            return array;
        }
        
        public static Photo[] GetPhotos(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "photos", accessToken);
            var array = new Photo[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new Photo(objs[i]);
            }
            return array;
        }
        
        public static StatusMessage[] GetStatuses(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "statuses", accessToken);
            var array = new StatusMessage[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new StatusMessage(objs[i]);
            }
            return array;
        }
        
        public static Video[] GetVideos(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "videos", accessToken);
            var array = new Video[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new Video(objs[i]);
            }
            return array;
        }
        
        /// <summary>
        /// Puts access_token, name and message into the form arguments. It passes them, the path id
        /// + "/albums" and FacebookRequest.TransformFunctions.GetId to the returned
        /// FacebookRequest&lt;string&gt;, so the caller receives the request object rather than a
        /// result.
        /// </summary>
        public static FacebookRequest<string> CreateAlbum(string id, string accessToken, string name, string message)
        {
            var args = new Dictionary<string, string>();
            args["access_token"] = accessToken;
            args["message"] = message;
            args["name"] = name;
            args["message"] = message;
            return new FacebookRequest<string>(FacebookRequest.CreatePost(id + "/albums", args), FacebookRequest.TransformFunctions.GetId);
        }
        
        /// <summary>
        /// Same pattern as CreateAlbum, with subject and message sent to id + "/notes".
        /// </summary>
        public static FacebookRequest<string> CreateNote(string id, string accessToken, string subject, string message)
        {
            var args = new Dictionary<string, string>();
            args["access_token"] = accessToken;
            args["subject"] = subject;
            args["message"] = message;
            return new FacebookRequest<string>(FacebookRequest.CreatePost(id + "/notes", args), FacebookRequest.TransformFunctions.GetId);
        }
        
        /// <summary>
        /// A status update is posted to the id's "/feed" path with only the message and the token,
        /// and it is given FacebookRequest.TransformFunctions.GetId as in CreateAlbum.
        /// </summary>
        public static FacebookRequest<string> CreateStatus(string id, string accessToken, string message)
        {
            var args = new Dictionary<string, string>();
            args["access_token"] = accessToken;
            args["message"] = message;
            return new FacebookRequest<string>(FacebookRequest.CreatePost(id + "/feed", args), FacebookRequest.TransformFunctions.GetId);
        }
    }
}
