/*
 * Renders an ASP.NET server control as an iframe that loads the Facebook feedback plugin for the
 * page's own URL, sized by the Width and Height properties. Render collects the iframe attributes
 * in a dictionary, and BuildAttributeString turns them into one attribute string.
 */
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using System.ComponentModel;

namespace Facebook_Graph_Toolkit
{
    [ToolboxData("<{0}:CommentBox runat=\"server\" />")]
    [Designer(typeof(CommentBoxDesigner))]
    public class CommentBox : Control
    {
        private int _Width = 650;
        [Category("Layout")]
        public int Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        private int _Height = 150;
        [Category("Layout")]
        public int Height
        {
            get { return _Height; }
            set { _Height = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            Dictionary<string, string> commentParameters = new Dictionary<string, string>();
            // The request URL is URL-encoded so that its own query string stays inside the
            // plugin's href parameter.
            commentParameters.Add("src", "http://www.facebook.com/plugins/feedback.php?href=" + HttpUtility.UrlEncode(HttpContext.Current.Request.Url.ToString()));
            // Both sizes get a px suffix, so the defaults give width="650px" and height="150px".
            commentParameters.Add("width", Width.ToString() + "px");
            commentParameters.Add("height", Height.ToString() + "px");
            commentParameters.Add("scrolling", "no");
            commentParameters.Add("frameborder", "0");

            writer.Write("<iframe " + BuildAttributeString(commentParameters) + ">");
            writer.Write("</iframe>");
        }

        internal static string BuildAttributeString(Dictionary<string, string> parameters)
        {
            string attributeString = "";
            bool first = true;
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                // Null or empty values are dropped. For example, {a:"1", b:"", c:"2"} yields a="1"
                // c="2", and the first flag keeps a leading space off.
                if (!string.IsNullOrEmpty(pair.Value))
                {
                    if (first)
                    {
                        attributeString = pair.Key + "=\"" + pair.Value + "\"";
                        first = false;
                    }
                    else
                    {
                        attributeString += " " + pair.Key + "=\"" + pair.Value + "\"";
                    }
                }
            }
            return attributeString;
        }

    }
}
