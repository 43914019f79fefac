/*
 * Tests two toolkit web controls. A CommentBox is rendered while HttpContext.Current is a
 * hand-made request, and its iframe is checked against that page's URL. Its designer is built
 * without its constructor, given its control through a private field, and its preview HTML is
 * checked for the control's width.
 */
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Web;
using System.Web.UI;
using Facebook_Graph_Toolkit;
using Xunit;

namespace MiroVel.Tests
{
    public class ToolkitTests
    {
        [Fact]
        public void CommentBoxRendersAnIframeForTheCurrentPage()
        {
            // CommentBox takes the page address from HttpContext.Current; the finally clears it so
            // no other test sees this request.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://site.example/page?id=5", "id=5"), new HttpResponse(new StringWriter()));
            try
            {
                var box = new CommentBox { Width = 500 };
                var html = new StringWriter();
                box.RenderControl(new HtmlTextWriter(html));
                // The href is the current URL encoded with lowercase hex, and the height stays at
                // 150px while the width follows Width.
                Assert.Equal("<iframe src=\"http://www.facebook.com/plugins/feedback.php?href=http%3a%2f%2fsite.example%2fpage%3fid%3d5\" " +
                             "width=\"500px\" height=\"150px\" scrolling=\"no\" frameborder=\"0\"></iframe>", html.ToString());
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void DesignerPreviewTakesTheControlsWidth()
        {
            // Mono's ControlDesigner constructor throws NotImplementedException (the Web Forms
            // designer does not run here), so the designer is made without it and given its
            // control as Initialize would give it.
            var designer = (CommentBoxDesigner)FormatterServices.GetUninitializedObject(typeof(CommentBoxDesigner));
            // Setting this private field stands in for the control that Initialize would hand the
            // designer.
            typeof(CommentBoxDesigner).GetField("_CommentBox", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(designer, new CommentBox { Width = 480 });

            var html = designer.GetDesignTimeHtml();
            Assert.Contains("<table width=\"480px\"", html);
            Assert.Contains("width:480px", html);
            // The preview must take the control's 480 and must not contain 650.
            Assert.DoesNotContain("650", html);
        }
    }
}
