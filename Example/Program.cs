/*
 * Reads the user of an access token, lists the user's friends, runs one FQL query and posts a
 * status. Usage: MiroVel.Example.exe ACCESS_TOKEN (FACEBOOK_GRAPH_URL chooses the Graph API).
 */
using System;
using System.Linq;
using MiroVel.Facebook.Fql;
using MiroVel.Facebook.Graph;

namespace MiroVel.Example
{
    static class Program
    {
        static void Main(string[] args)
        {
            var accessToken = args[0];

            var user = new User("me", accessToken);
            Console.WriteLine("User: " + user.Name + " (" + user.Id + ")");

            foreach (var friend in User.GetFriends(user.Id, accessToken))
                Console.WriteLine("Friend: " + friend.Name);

            var ctx = new FqlContext(accessToken);
            foreach (var row in ctx.friend.Where(f => f.uid1 == ctx.me()).Select(f => f.uid2))
                Console.WriteLine("FQL friend uid: " + row);

            var statusId = User.CreateStatus(user.Id, accessToken, "Posted from the MiroVel example").GetResponse();
            Console.WriteLine("Posted status " + statusId);
        }
    }
}
