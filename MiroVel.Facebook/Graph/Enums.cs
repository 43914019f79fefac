/*
 * The enums that User, Event and Group map their text fields to.
 */
namespace MiroVel.Facebook.Graph
{
    public enum Gender
    {
        Female,
        Male
    }

    public enum RelationshipStatus
    {
        Single,
        InRelationship,
        Engaged,
        Married,
        Complicated,
        Open,
        Widowed,
        Seperated,
        Divorced,
        CivilUnion,
        DomesticPartnership
    }

    /// <summary>
    /// An invited user's reply to an event.
    /// </summary>
    public enum Rsvp
    {
        NotReplied,
        Maybe,
        Attending,
        Declined
    }

    /// <summary>
    /// The visibility of an event or a group.
    /// </summary>
    public enum OrganizationPrivacy
    {
        Open,
        Closed,
        Secret
    }
}
