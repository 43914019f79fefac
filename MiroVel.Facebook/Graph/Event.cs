/*
 * Wraps one JSON event record as a read-only object and offers static helpers that list items
 * connected to an event. An instance either wraps a record parsed elsewhere or fetches one through
 * Api.Get with the access token as its only parameter. Properties then read and convert keys from
 * that record on every access, returning null for null entries. The static Get methods pass an id
 * and a connection name to Api.GetConnectionObjects and wrap each returned object in Post,
 * Invitation, Photo or Video, keeping the list order; Invitation is a nested wrapper for one
 * invited user and their reply.
 */
using System;
using MiroVel.Json;
using System.Globalization;
using System.Collections.Generic;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// A Facebook event
    /// </summary>
    public class Event
    {
        /// <summary>
        /// Public getter exposing the raw record, so keys without a typed property stay reachable;
        /// only the constructors set it.
        /// </summary>
        public JsonObject data { get; private set; }

        /// <summary>
        /// Wraps an already parsed record without any request; internal, so only this assembly uses
        /// it.
        /// </summary>
        internal Event(JsonObject jo)
        {
            this.data = jo;
        }

        /// <summary>
        /// Get the event specified by <paramref name="id"/>
        /// </summary>
        /// <param name="id">The ID of the event</param>
        /// <param name="accessToken">Your access token</param>
        public Event(string id, string accessToken)
        {
            // The parameter dictionary carries only the access token; the id is passed to Api.Get
            // separately.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["access_token"] = accessToken;

            // The record is fetched during construction, so creating an Event waits on Api.Get,
            // and any exception it raises escapes from the constructor.
            this.data = Api.Get(id, dictionary);
        }

        /// <summary>
        /// The ID of the event
        /// </summary>
        public string Id
        {
            get
            {
                if (this.data["id"] != null)
                    return this.data["id"] as String;

                return null;
            }

        }

        /// <summary>
        /// The event's owner
        /// </summary>
        public NameIdPair Owner
        {
            get
            {
                // Each read builds a new NameIdPair around the nested owner value, so two reads
                // give different instances with the same content.
                if (this.data["owner"] != null)
                    return new NameIdPair(this.data["owner"] as JsonObject);

                return null;
            }

        }

        /// <summary>
        /// The event title
        /// </summary>
        public string Name
        {
            get
            {
                if (this.data["name"] != null)
                    return this.data["name"] as String;

                return null;
            }

        }

        /// <summary>
        /// Date and time the event was last updated
        /// </summary>
        public DateTime? UpdatedTime
        {
            get
            {
                // Parsed with the invariant culture, independent of regional settings; when the
                // text carries a zone offset, DateTime.Parse converts it to local time.
                if (this.data["updated_time"] != null)
                    return DateTime.Parse(this.data["updated_time"] as String, CultureInfo.InvariantCulture);

                return null;
            }

        }

        /// <summary>
        /// The event description
        /// </summary>
        public string Description
        {
            get
            {
                if (this.data["description"] != null)
                    return this.data["description"] as String;

                return null;
            }

        }

        /// <summary>
        /// The location name
        /// </summary>
        public string Location
        {
            get
            {
                // Location is read here as plain text, unlike Venue, which wraps a nested object.
                if (this.data["location"] != null)
                    return this.data["location"] as String;

                return null;
            }

        }

        /// <summary>
        /// The visibility of the event
        /// </summary>
        public OrganizationPrivacy? Privacy
        {
            get
            {
                if (this.data["privacy"] != null)
                {
                    // Maps the exact uppercase strings to the enum; matching is case sensitive, so
                    // a lowercase "open" does not match.
                    switch (this.data["privacy"] as String)
                    {
                        case "OPEN":
                            return OrganizationPrivacy.Open;
                        case "CLOSED":
                            return OrganizationPrivacy.Closed;
                        case "SECRET":
                            return OrganizationPrivacy.Secret;
                    }

                    // Any other text ends here with a FacebookException naming the raw value
                    // rather than returning null. So does a value that is not a string, because
                    // the as cast gives null and no case matches.
                    throw new FacebookException("Unknown enum value \"" + this.data["privacy"].ToString() + "\" for field \"privacy\"");
                }

                return null;
            }

        }

        /// <summary>
        /// The URL where tickets can be bought
        /// </summary>
        public string TicketUrl
        {
            get
            {
                // The JSON key is ticket_uri although the property is named TicketUrl; keep the
                // key string as it is if renaming the property.
                if (this.data["ticket_uri"] != null)
                    return this.data["ticket_uri"] as String;

                return null;
            }

        }

        /// <summary>
        /// The time zone of the event
        /// </summary>
        public string Timezone
        {
            get
            {
                // The time zone stays as raw text; it is not applied to StartTime or EndTime.
                if (this.data["timezone"] != null)
                    return this.data["timezone"] as String;

                return null;
            }

        }

        /// <summary>
        /// The venue of the event
        /// </summary>
        public Location Venue
        {
            get
            {
                // Same nested-object wrapping as Owner: a new Location on each read, built around
                // the venue value cast with as.
                if (this.data["venue"] != null)
                    return new Location(this.data["venue"] as JsonObject);

                return null;
            }

        }

        /// <summary>
        /// Date and time the event starts
        /// </summary>
        public DateTime? StartTime
        {
            get
            {
                if (this.data["start_time"] != null)
                    return DateTime.Parse(this.data["start_time"] as String, CultureInfo.InvariantCulture);

                return null;
            }

        }

        /// <summary>
        /// Date and time the event ends
        /// </summary>
        public DateTime? EndTime
        {
            get
            {
                // EndTime is read independently of StartTime, so it may be null while StartTime
                // has a value.
                if (this.data["end_time"] != null)
                    return DateTime.Parse(this.data["end_time"] as String, CultureInfo.InvariantCulture);

                return null;
            }

        }

        /// <summary>
        /// Does the event only have a date and no time?
        /// </summary>
        public bool? IsDateOnly
        {
            get
            {
                // Convert.ToBoolean gives true for nonzero numbers and for the text true in any
                // letter case.
                if (this.data["is_date_only"] != null)
                    return Convert.ToBoolean(this.data["is_date_only"]);

                return null;
            }

        }

        /// <summary>
        /// The wall of this event
        /// </summary>
        public static Post[] GetFeed(string id, string accessToken)
        {
            // Each helper differs only in the connection name passed to Api.GetConnectionObjects
            // and in the wrapper type; results keep the order of the returned list.
            List<JsonObject> list = Api.GetConnectionObjects(id, "feed", accessToken);
            // The array is sized to the list count, so an empty list gives an empty array, not
            // null.
            Post[] l = new Post[list.Count];

            for (int i = 0; i < l.Length; i++)
                l[i] = new Post(list[i]);

            return l;
        }

        /// <summary>
        /// The users who are attending this event
        /// </summary>
        public static Invitation[] GetAttending(string id, string accessToken)
        {
            // The attending, declined, invited, maybe and noreply helpers all wrap their results
            // as Invitation, whose RsvpStatus reports the reply.
            List<JsonObject> list = Api.GetConnectionObjects(id, "attending", accessToken);
            Invitation[] l = new Invitation[list.Count];

            for (int i = 0; i < l.Length; i++)
                l[i] = new Invitation(list[i]);

            return l;
        }

        /// <summary>
        /// The users who declined this event
        /// </summary>
        public static Invitation[] GetDeclined(string id, string accessToken)
        {
            List<JsonObject> list = Api.GetConnectionObjects(id, "declined", accessToken);
            Invitation[] l = new Invitation[list.Count];

            for (int i = 0; i < l.Length; i++)
                l[i] = new Invitation(list[i]);

            return l;
        }

        /// <summary>
        /// The users who were invited to this event
        /// </summary>
        public static Invitation[] GetInvited(string id, string accessToken)
        {
            List<JsonObject> list = Api.GetConnectionObjects(id, "invited", accessToken);
            Invitation[] l = new Invitation[list.Count];

            for (int i = 0; i < l.Length; i++)
                l[i] = new Invitation(list[i]);

            return l;
        }

        /// <summary>
        /// The users who may attend this event
        /// </summary>
        public static Invitation[] GetMaybe(string id, string accessToken)
        {
            List<JsonObject> list = Api.GetConnectionObjects(id, "maybe", accessToken);
            Invitation[] l = new Invitation[list.Count];

            for (int i = 0; i < l.Length; i++)
                l[i] = new Invitation(list[i]);

            return l;
        }

        /// <summary>
        /// The users who did not reply to this event
        /// </summary>
        public static Invitation[] GetNoreply(string id, string accessToken)
        {
            List<JsonObject> list = Api.GetConnectionObjects(id, "noreply", accessToken);
            Invitation[] l = new Invitation[list.Count];

            for (int i = 0; i < l.Length; i++)
                l[i] = new Invitation(list[i]);

            return l;
        }

        /// <summary>
        /// The photos of this event
        /// </summary>
        public static Photo[] GetPhotos(string id, string accessToken)
        {
            // Photo and Video wrappers are built from the raw objects in the same way as the lists
            // above.
            List<JsonObject> list = Api.GetConnectionObjects(id, "photos", accessToken);
            Photo[] l = new Photo[list.Count];

            for (int i = 0; i < l.Length; i++)
                l[i] = new Photo(list[i]);

            return l;
        }

        /// <summary>
        /// The videos of this event
        /// </summary>
        public static Video[] GetVideos(string id, string accessToken)
        {
            List<JsonObject> list = Api.GetConnectionObjects(id, "videos", accessToken);
            Video[] l = new Video[list.Count];

            for (int i = 0; i < l.Length; i++)
                l[i] = new Video(list[i]);

            return l;
        }

        /// <summary>
        /// A user invited to an event and the reply
        /// </summary>
        public class Invitation
        {
            /// <summary>
            /// The raw record for one invited user; readable by anyone, set only by the
            /// constructor.
            /// </summary>
            public JsonObject data { get; private set; }

            /// <summary>
            /// Only constructed within this assembly, here by the Get helpers.
            /// </summary>
            internal Invitation(JsonObject jo)
            {
                this.data = jo;
            }

            /// <summary>
            /// The user's name
            /// </summary>
            public string Name
            {
                get
                {
                    if (this.data["name"] != null)
                        return this.data["name"] as String;

                    return null;
                }

            }

            /// <summary>
            /// The user's ID
            /// </summary>
            public string Id
            {
                get
                {
                    if (this.data["id"] != null)
                        return this.data["id"] as String;

                    return null;
                }

            }

            /// <summary>
            /// The user's reply
            /// </summary>
            public Rsvp? RsvpStatus
            {
                get
                {
                    if (this.data["rsvp_status"] != null)
                    {
                        // Maps the lowercase reply strings case sensitively; unsure becomes
                        // Rsvp.Maybe, so the enum name and the JSON text differ for that reply.
                        switch (this.data["rsvp_status"] as String)
                        {
                            case "not_replied":
                                return Rsvp.NotReplied;
                            case "unsure":
                                return Rsvp.Maybe;
                            case "attending":
                                return Rsvp.Attending;
                            case "declined":
                                return Rsvp.Declined;
                        }

                        // An unmatched reply, including a non-string value, throws a
                        // FacebookException with the raw value instead of returning null.
                        throw new FacebookException("Unknown enum value \"" + this.data["rsvp_status"].ToString() + "\" for field \"rsvp_status\"");
                    }

                    return null;
                }

            }
        }
    }
}
