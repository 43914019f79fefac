/*
 * Extends the canvas context with the page object that a page tab's signed request carries, read
 * from the payload the base constructor has already verified and stored.
 */
using System;
using System.Web;

using MiroVel.Json;

namespace MiroVel.Facebook.Server
{
    public class PageTabContext : CanvasContext
    {
        public string PageId { get; private set; }
        public bool IsPageAdmin { get; private set; }
        public bool HasLikedPage { get; private set; }

        public PageTabContext(HttpContextBase httpContext, LoginSettings loginSettings)
            : base(httpContext, loginSettings)
        { 
            JsonObject page = data["page"] as JsonObject;
            PageId = page["id"] as string;
            // Convert.ToBoolean turns a null value into false.
            IsPageAdmin = Convert.ToBoolean(page["admin"]);
            HasLikedPage = Convert.ToBoolean(page["liked"]);
        }
    }
}
