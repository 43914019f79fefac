using System;
using System.Linq;
using MiroVel.Facebook.Fql;
using Xunit;

namespace MiroVel.Tests
{
    public class LinqToFqlTests
    {
        [Fact]
        public void TablesGiveTypedRows()
        {
            // With a real token, ToArray sends the translated FQL and maps each returned row.
            var ctx = new FqlContext(StandIn.Token);
            var name = "Bob Stone";

            var me = ctx.user.Where(u => u.uid == ctx.me()).Select(u => new { u.name, u.uid }).ToArray().Single();
            Assert.Equal("Ann Lee", me.name);
            Assert.Equal(10L, me.uid);
            Assert.Equal(new DateTime(1990, 5, 17), ctx.user.Where(u => u.uid == ctx.me()).ToArray().Single().birthday_date);
            // "Nobody" matches no user, so only one uid comes back.
            Assert.Equal(new long?[] { 11 }, ctx.user.Where(u => u.name == name || u.name == "Nobody").Select(u => u.uid).ToArray());
            Assert.Equal(new long?[] { 11, 12 }, ctx.friend.Where(f => f.uid1 == ctx.me()).Select(f => f.uid2).ToArray());
            Assert.Equal(new long?[] { 11, 12 }, ctx.like.Where(l => l.object_id == "300").Select(l => l.user_id).ToArray());
            Assert.Equal("harbourcafe", ctx.page.Where(p => p.page_id == 700).ToArray().Single().username);
            var permissions = ctx.permissions.Where(p => p.uid == ctx.me()).ToArray().Single();
            Assert.True(permissions.read_stream);
            Assert.False(permissions.bookmarked);
            // Permission columns are bool?, and create_event reads as null.
            Assert.Null(permissions.create_event);
            // NOT (position < 2) keeps photos at position 2 or above, and exactly one matches.
            Assert.Equal("Harbour at dusk", ctx.photo.Where(p => p.owner == ctx.me() && !(p.position < 2)).ToArray().Single().caption);
            Assert.Equal(new DateTime(2014, 6, 1, 8, 0, 0, DateTimeKind.Utc), ctx.album.Where(a => a.owner == ctx.me()).ToArray().Single().created);
        }
    }
}
