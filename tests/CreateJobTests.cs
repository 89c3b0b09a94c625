using System.Collections.Generic;
using Xunit;

namespace Welririx.CDR.Project.Tests
{
    // Jobs of CreateProjInspectionApplet (issue 3), through the pages from the home page.
    [Collection("web")]
    public class CreateJobTests
    {
        readonly WebApp web;

        public CreateJobTests(WebApp web) { this.web = web; }

        // Signs in and opens the create form as the home page's "Create Inspection" form does.
        void Open(string employee, string appNo)
        {
            web.SignIn(employee);
            web.Get("Open.aspx?applet=Welririx.CDR.Project.CreateProjInspectionApplet&arg=" + appNo);
            Assert.EndsWith("/CreateProjInspection.aspx", web.Url.AbsolutePath);
        }

        static Dictionary<string, string> F(params string[] kv)
        {
            var d = new Dictionary<string, string>();
            for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
            return d;
        }

        // C1: blank, the number field is empty and open; for an application, its number is filled in and locked.
        [Fact]
        public void C1_OpenCreateForm()
        {
            Open("JSMITH", "");
            Assert.Equal("", web.Value("ebApplicationNumber"));
            Assert.False(web.IsDisabled("ebApplicationNumber"));
            Open("JSMITH", "BP-2024-0002");
            Assert.Equal("BP-2024-0002", web.Value("ebApplicationNumber"));
            Assert.True(web.IsDisabled("ebApplicationNumber"));
        }
    }
}
