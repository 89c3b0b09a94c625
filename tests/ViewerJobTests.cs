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

        // Rights on the type path and the status path decide tabs and the action: MJONES has no Electrical rights
        // (only the placeholder tab, with its text), CLERK1 may view but not record results.
        [Fact]
        public void V1_TabsAndActionFollowRights()
        {
            View("MJONES", 6);
            Assert.Equal(new[] { "tabPageHidden" }, Tabs());
            Assert.Contains("You do not have access to view the information of this inspection.", web.Html);
            Assert.False(web.HasInput("mcInspRecordResults"));
            View("CLERK1", 3);
            Assert.Equal(10, Tabs().Count);
            Assert.False(web.HasInput("mcInspRecordResults"));
        }

        // Milestone constraints: BP-2024-0002 (Foundation) hides the site tab; BP-2024-0003 (Final) hides the
        // priority box of the info tab and leaves the others.
        [Fact]
        public void V1_MilestoneConstraintsHideTabAndField()
        {
            View("JSMITH", 9);
            Assert.DoesNotContain("tabPage3", Tabs());
            Assert.Contains("tabPage2", Tabs());
            View("JSMITH", 11);
            Assert.Contains("tabPage3", Tabs());
            web.Click("tabPage2");
            Assert.False(web.HasInput("ebPriority"));
            Assert.Equal("Alteration", web.Value("ebWorkType"));
        }

        // V2: each tab click loads that tab's view into the pane.
        [Fact]
        public void V2_SwitchTabs()
        {
            View("JSMITH", 3);
            var expect = new[] {
                "tabPage2", "Main Street Subdivision", "tabPage4", "Inspection Comments", "tabPage5", "Fireblocking missing",
                "tpgInspectionDetailsPage", "Weather conditions", "tpgApplicationDetailsPage", "Acme Builders",
                "tabPage6", "AttachmentsCtl1", "tabPage7", "Inspection created.", "tabHistory", "Foundation, all sides",
                "tabPage1", "Framing inspection" };
            for (int i = 0; i < expect.Length; i += 2)
            {
                web.Click(expect[i]);
                Assert.Empty(web.TextsOfClass("errorbox"));
                Assert.Contains("class=\"wx-tab selected\" name=\"" + expect[i] + "\"", web.Html);
                Assert.Contains(expect[i + 1], web.Html);
            }
        }

        // The history tab's Record Results link needs the View History/Record Results right on both paths.
        [Fact]
        public void V2_HistoryRecordLinkFollowsRights()
        {
            View("JSMITH", 3);
            web.Click("tabHistory");
            Assert.True(web.HasInput("btnHistoryRecordResults"));
            View("CLERK1", 3);
            web.Click("tabHistory");
            Assert.Contains("Foundation, all sides", web.Html);
            Assert.False(web.HasInput("btnHistoryRecordResults"));
        }

        // V3: Edit makes the inspection's fields editable; Save stores the change.
        [Fact]
        public void V3_EditAndSaveInspection()
        {
            View("JSMITH", 6);
            Assert.True(web.IsReadOnly("ebTimePreference"));
            web.Click("btEdit");
            Assert.False(web.IsReadOnly("ebTimePreference"));
            web.Click("btUpdate", F("ebTimePreference", "PM"));
            Assert.Contains("The record was saved.", web.TextsOfClass("msgbox"));
            Assert.Equal("PM", Scalar("SELECT TIMEPREF FROM PROJINSP WHERE APPROJINSPKEY = 6"));
        }

        // Without the Update right Edit gives NoEditAccess; a new scheduled time must meet the type's schedule
        // condition (SERVICE: weekdays only), else nothing is saved.
        [Fact]
        public void V3_EditNeedsRightsAndScheduleCondition()
        {
            View("CLERK1", 6);
            web.Click("btEdit");
            Assert.Contains("You do not have the right to change this inspection.", web.TextsOfClass("msgbox"));
            Assert.True(web.IsReadOnly("ebScheduledDateTime"));
            View("JSMITH", 6);
            web.Click("btEdit");
            web.Click("btUpdate", F("ebScheduledDateTime", "2025-06-07 10:00", "ebInspLocation", "Meter base"));
            Assert.Contains("does not meet the schedule condition", string.Join(" ", web.TextsOfClass("errorbox")));
            Assert.DoesNotContain("The record was saved.", web.TextsOfClass("msgbox"));
            Assert.Equal("2025-06-04 08:00:00", Scalar("SELECT SCHEDDTTM FROM PROJINSP WHERE APPROJINSPKEY = 6"));
            Assert.Equal("Main panel", Scalar("SELECT LOC FROM PROJINSP WHERE APPROJINSPKEY = 6"));
        }
    }
}
