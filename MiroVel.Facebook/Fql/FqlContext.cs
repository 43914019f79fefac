using System.Linq;

namespace MiroVel.Facebook.Fql
{
    /// <summary>
    /// Each table property is a query root sharing one provider, so every query runs with this
    /// context's token.
    /// </summary>
    public class FqlContext
    {
        FqlQueryProvider provider;

        public FqlContext(string accessToken)
        {
            provider = new FqlQueryProvider(accessToken);
            album = new FqlQueryable<album>(provider);
            friend = new FqlQueryable<friend>(provider);
            like = new FqlQueryable<like>(provider);
            page = new FqlQueryable<page>(provider);
            permissions = new FqlQueryable<permissions>(provider);
            photo = new FqlQueryable<photo>(provider);
            user = new FqlQueryable<user>(provider);
        }

        /// <summary>
        /// FQL context variable for the [album] FQL table.
        /// </summary>
        public System.Linq.IQueryable<album> album { get; private set; }

        /// <summary>
        /// FQL context variable for the [friend] FQL table.
        /// </summary>
        public System.Linq.IQueryable<friend> friend { get; private set; }

        /// <summary>
        /// FQL context variable for the [like] FQL table.
        /// </summary>
        public System.Linq.IQueryable<like> like { get; private set; }

        /// <summary>
        /// FQL context variable for the [page] FQL table.
        /// </summary>
        public System.Linq.IQueryable<page> page { get; private set; }

        /// <summary>
        /// FQL context variable for the [permissions] FQL table.
        /// </summary>
        public System.Linq.IQueryable<permissions> permissions { get; private set; }

        /// <summary>
        /// FQL context variable for the [photo] FQL table.
        /// </summary>
        public System.Linq.IQueryable<photo> photo { get; private set; }

        /// <summary>
        /// FQL context function for the 'me()' FQL function.
        /// </summary>
        public long? me()
        {
            return -1L;
        }

        /// <summary>
        /// FQL context variable for the [user] FQL table.
        /// </summary>
        public System.Linq.IQueryable<user> user { get; private set; }
    }
}
