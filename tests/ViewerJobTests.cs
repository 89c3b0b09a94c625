using System.Collections.Generic;
using System.Text.RegularExpressions;
using Welririx.Core.Data;
using Xunit;

namespace Welririx.CDR.Project.Tests
{
    // The inspection viewer (ProjInspectionViewerApplet): opening, tabs, edit, next/previous, results, details,
    // related records, same-trip popup.
    [Collection("web")]
    public class ViewerJobTests
    {
        readonly WebApp web;

        public ViewerJobTests(WebApp web) { this.web = web; }

        static Dictionary<string, string> F(params string[] kv)
        {
            var d = new Dictionary<string, string>();
            for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
            return d;
        }

        // The home page's "View Inspection" form (a GET of Open.aspx with the number).
        void View(string emp, int inspection)
        {
            web.SignIn(emp);
            Assert.Contains("View Inspection", web.Html);
            web.Get("Open.aspx?applet=Welririx.CDR.Project.ProjInspectionViewerApplet&arg=" + inspection);
            Assert.True(web.Status == 200, web.Html);
            Assert.EndsWith("/ProjInspectionViewer.aspx", web.Url.AbsolutePath);
            Assert.Empty(web.TextsOfClass("errorbox"));
        }

        // Names of the tabs shown on the viewer.
        List<string> Tabs()
        {
            var tabs = new List<string>();
            foreach (Match m in Regex.Matches(web.Html, "class=\"wx-tab[^\"]*\" name=\"([^\"]+)\"")) tabs.Add(m.Groups[1].Value);
            return tabs;
        }

        static string Scalar(string sql) { return System.Convert.ToString(Db.Scalar(sql)); }

        // V1: the viewer shows the inspection with every tab JSMITH may see, the site tab's fields loaded up
        // front without the asset box (no licence), and Record Results in the action menu.
        [Fact]
        public void V1_OpenViewerByNumber()
        {
            View("JSMITH", 3);
            Assert.Contains("id=\"lblInspectionKey\">3<", web.Html);
            Assert.Equal("BP-2024-0001", web.Value("ebApplicationNumber"));
            Assert.Equal(new[] { "tabPage1", "tabPage2", "tabPage3", "tabPage4", "tabPage5", "tpgInspectionDetailsPage",
                "tpgApplicationDetailsPage", "tabPage6", "tabPage7", "tabHistory" }, Tabs());
            Assert.True(web.HasInput("mcInspRecordResults"));
            web.Click("tabPage3");
            Assert.Equal("12 Main St, Springfield", web.Value("ebAddress"));
            Assert.False(web.HasInput("ebAsset"));
        }
    }
}
