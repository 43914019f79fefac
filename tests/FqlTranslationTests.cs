/*
 * Checks the FQL text built from LINQ expressions over FqlContext tables by walking each
 * expression with FqlQueryInfo and comparing its Query string, so no request is made. The cases
 * cover captured variables, me(), projections, culture-independent numbers, operator grouping,
 * string escaping and the expressions the translator rejects.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using MiroVel.Facebook.Fql;
using Xunit;

namespace MiroVel.Tests
{
    /// <summary>
    /// The FQL text that the provider would send, read off FqlQueryInfo for the expressions that
    /// FqlContext's tables build; nothing is sent.
    /// </summary>
    public class FqlTranslationTests
    {
        /// <summary>
        /// The token is never used, because these tests only translate and never execute.
        /// </summary>
        private readonly FqlContext ctx = new FqlContext("unused");

        private static string query(IQueryable source)
        {
            var info = new FqlQueryInfo();
            info.Visit(source.Expression);
            return info.Query;
        }

        [Fact]
        public void MeCapturedValuesAndSelectedColumns()
        {
            var name = "Ann";
            // The captured name becomes a quoted literal, and the projection's third member
            // repeats name, so the expected column list still shows each column once.
            Assert.Equal("SELECT name, uid FROM user WHERE ((uid = me()) AND (name != 'Ann'))",
                query(ctx.user.Where(u => u.uid == ctx.me() && u.name != name).Select(u => new { u.name, u.uid, again = u.name })));

            var culture = Thread.CurrentThread.CurrentCulture;
            // German formatting writes 1.5 as "1,5", so the expected "1.5" shows numbers are
            // written independently of culture; the finally block restores the thread's culture
            // for later tests.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                decimal rate = 1.5m;
                Assert.Equal("SELECT uid FROM user WHERE ((timezone >= 1.5) OR (name = null))",
                    query(ctx.user.Where(u => u.timezone >= rate || u.name == null).Select(u => u.uid)));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AndBindsTighterThanOrAndNotKeepsItsOperand()
        {
            // Every comparison and connective gets its own parentheses, so the text follows C#'s
            // grouping: && binds before || here, and NOT wraps its whole operand.
            Assert.Equal("SELECT uid1 FROM friend WHERE ((uid1 = 1) OR ((uid2 = 2) AND (NOT (uid2 = 3))))",
                query(ctx.friend.Where(f => f.uid1 == 1 || f.uid2 == 2 && !(f.uid2 == 3)).Select(f => f.uid1)));
            Assert.Equal("SELECT uid1 FROM friend WHERE (((uid1 = 1) OR (uid2 = 2)) AND (uid2 != 3))",
                query(ctx.friend.Where(f => (f.uid1 == 1 || f.uid2 == 2) && f.uid2 != 3).Select(f => f.uid1)));
            // Both the quote and the backslash are escaped with a backslash inside the FQL
            // literal.
            Assert.Equal("SELECT name FROM page WHERE (name = 'O\\'Neil \\\\ Co')",
                query(ctx.page.Where(p => p.name == "O'Neil \\ Co").Select(p => p.name)));
        }

        [Fact]
        public void SelectOfNoColumnsListsEveryProperty()
        {
            // Selecting the row itself lists both friend columns.
            Assert.Equal("SELECT uid1, uid2 FROM friend WHERE (uid1 = me())",
                query(ctx.friend.Where(f => f.uid1 == ctx.me()).Select(f => f)));
        }

        [Fact]
        public void UnsupportedExpressionsThrow()
        {
            // Arithmetic, string methods, member access such as Length, and operators beyond Where
            // and Select are each expected to throw NotSupportedException.
            Assert.Throws<NotSupportedException>(() => query(ctx.user.Where(u => u.uid + 1 == 2)));
            Assert.Throws<NotSupportedException>(() => query(ctx.user.Where(u => u.name.StartsWith("A"))));
            Assert.Throws<NotSupportedException>(() => query(ctx.user.Where(u => u.name.Length == 3)));
            Assert.Throws<NotSupportedException>(() => query(ctx.user.Where(u => u.uid == 1).Take(1)));
        }
    }
}
