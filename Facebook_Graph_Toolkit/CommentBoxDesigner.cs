/*
 * Supplies the design-surface preview for CommentBox as static HTML: a mock input area followed by
 * three sample comments, sized to the control's Width. Initialize must run before
 * GetDesignTimeHtml, because it captures the control that supplies the width. Designer resizing is
 * turned off, so size changes go through the Width property.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace Facebook_Graph_Toolkit
{
    class CommentBoxDesigner : ControlDesigner
    {
        /// <summary>
        /// Set in Initialize. GetDesignTimeHtml reads Width from it, so it is null until Initialize
        /// has run.
        /// </summary>
        private CommentBox _CommentBox;

        /// <summary>
        /// Returning false hides the designer's resize handles, so the preview is not stretched
        /// directly.
        /// </summary>
        public override bool AllowResize
        {
            get { return false; }
        }

        public override void Initialize(System.ComponentModel.IComponent component)
        {
            _CommentBox = (CommentBox)component;
            base.Initialize(component);
        }

        public override string GetDesignTimeHtml()
        {
            // The mock input area has an avatar placeholder, an "Add a comment..." box, and the
            // posting row. The width is written as the literal 650 so the later replace can swap
            // it.
            string mainTableString = "<table width=\"650px\" cellspacing=\"7px\" style=\"background-color:#f3f3f3;font-family:Calibri;font-size:12px\">" +
                                     "<tr><td rowspan=\"2\"><div style=\"width:50px;height:50px;background-color:#fff;text-align:center;font-size:44px;\">?</div></td>" +
                                     "<td colspan=\"2\" style=\"width:100%;height:40px;vertical-align:top;padding:3px;color:#666;background-color:#fff;border:1px solid #6294DF\">Add a comment...</td>" +
                                     "</tr>" +
                                     "<tr style=\"color:#777\">" +
                                     "<td><input type=\"checkbox\" />Post to Facebook</td>" +
                                     "<td style=\"text-align:right\">Posting as [username] <input type=\"button\" value=\"Comment\" style=\"background-color:#355E9F; color:#fff;font-weight:700;font-size:12px;vertical-align:bottom;border:0\"/></td>" +
                                     "</tr>" +
                                     "</table>";

            // Holds a single sample comment that the assembled preview uses three times.
            string commentString = "<table width=\"650px\" cellspacing=\"7px\" style=\"font-family:Calibri;font-size:12px\">" +
                                   "<tr>" +
                                   "<td style=\"vertical-align:top\"><div style=\"width:50px;height:50px;background-color:#fff;text-align:center;font-size:44px;\">?</div></td>" +
                                   "<td style=\"width:100%;vertical-align:top;padding:3px\"><span style=\"color:#355e9f;font-weight:700;font-size:13px\">Username</span> · <span style=\"color:#777\">Network</span>" +
                                   "<p style=\"margin-top:10px;margin-bottom:5px\">Lorem Ipsum is simply dummy text of the printing and typesetting industry. " +
                                   "Lorem Ipsum has been the industry&#39;s standard dummy text ever since the 1500s, when an unknown printer took a galley of type and " +
                                   "scrambled it to make a type specimen book.</p>" +
                                   "<span style=\"color:#355e9f\">Like · Reply</span> · <span style=\"color:#777\">Jan 1 at 00:00am</span></td>" +
                                   "</tr></table>";

            string hrLine = "<hr style=\"height:1px;width:650px;text-align:left;color:#ccc\"/>";

            // The order is the input area, a line break, and then three sample comments separated
            // by two horizontal rules.
            string html = mainTableString;
            html += "<br />";
            html += commentString;
            html += hrLine;
            html += commentString;
            html += hrLine;
            html += commentString;

            // Every "650" in the assembled markup is replaced with Width, including the table
            // widths and the rule width. For example, Width 500 gives width="500px". Any later
            // edit to these strings that contains 650 elsewhere would be rewritten too. Height is
            // not applied to the preview.
            html = html.Replace("650", _CommentBox.Width.ToString());

            return html;
        }
    }
}
