/*
 * Extends the canvas context with the page object of the verified payload: the page id, whether
 * the viewer is a page admin, and whether they liked the page.
 */
using MiroVel.Json;
using System;
using System.Web;

namespace MiroVel.Facebook.Server
{
    public class PageTabContext: CanvasContext
    {
        public string PageId { get; private set; }
        public bool IsPageAdmin { get; private set; }
        public bool HasLikedPage { get; private set; }

        public PageTabContext(HttpContextBase httpContext, LoginSettings loginSettings): base(httpContext, loginSettings)
        {
            JsonObject page = data["page"] as JsonObject;
            PageId = page["id"] as string;
            // Convert.ToBoolean returns false when the value is missing.
            IsPageAdmin = Convert.ToBoolean(page["admin"]);
            HasLikedPage = Convert.ToBoolean(page["liked"]);
        }
    }
}
