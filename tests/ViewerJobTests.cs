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

        // Runs body, then puts the tables back as they were, for the other tests.
        static void Restoring(string tables, System.Action body)
        {
            foreach (string t in tables.Split(' ')) { Db.Execute("DROP TABLE IF EXISTS V" + t); Db.Execute("CREATE TABLE V" + t + " AS SELECT * FROM " + t); }
            try { body(); }
            finally
            {
                foreach (string t in tables.Split(' '))
                    Db.Execute("DELETE FROM " + t + "; INSERT INTO " + t + " SELECT * FROM V" + t + "; DROP TABLE V" + t);
            }
        }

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
            Restoring("PROJINSP", () =>
            {
                View("JSMITH", 6);
                Assert.True(web.IsReadOnly("ebTimePreference"));
                web.Click("btEdit");
                Assert.False(web.IsReadOnly("ebTimePreference"));
                web.Click("btUpdate", F("ebTimePreference", "PM"));
                Assert.Contains("The record was saved.", web.TextsOfClass("msgbox"));
                Assert.Equal("PM", Scalar("SELECT TIMEPREF FROM PROJINSP WHERE APPROJINSPKEY = 6"));
            });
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

        // Inspection numbers of the viewer zoom links of the home page's to-do list, in row order.
        List<string> ToDoZooms()
        {
            var keys = new List<string>();
            foreach (Match m in Regex.Matches(web.Html, "href=\"([^\"]*ProjInspectionViewerApplet&amp;arg=(\\d+)[^\"]*)\""))
                keys.Add(m.Groups[2].Value);
            return keys;
        }

        void ZoomFromToDo(string key)
        {
            Match m = Regex.Match(web.Html, "href=\"([^\"]*ProjInspectionViewerApplet&amp;arg=" + key + ")\"");
            web.Get(System.Web.HttpUtility.HtmlDecode(m.Groups[1].Value));
            Assert.Contains("id=\"lblInspectionKey\">" + key + "<", web.Html);
        }

        // V4: opened from the to-do list, Next and Previous step through that list's inspections.
        [Fact]
        public void V4_NextAndPrevious()
        {
            web.SignIn("JSMITH");
            List<string> rows = ToDoZooms();
            Assert.True(rows.Count >= 3, web.Html);
            ZoomFromToDo(rows[1]);
            web.Click("btNext");
            Assert.Contains("id=\"lblInspectionKey\">" + rows[2] + "<", web.Html);
            web.Click("btPrevious");
            web.Click("btPrevious");
            Assert.Contains("id=\"lblInspectionKey\">" + rows[0] + "<", web.Html);
        }

        // Next recomputes the tabs and the action for the new inspection: from PL-2024-0001 (status APPLIED, no
        // rights: placeholder only) to one JSMITH may see.
        [Fact]
        public void V4_NextRecomputesAccess()
        {
            web.SignIn("JSMITH");
            List<string> rows = ToDoZooms();
            int at = rows.IndexOf("10");
            Assert.True(at >= 0 && at < rows.Count - 1, web.Html);
            ZoomFromToDo("10");
            Assert.Equal(new[] { "tabPageHidden" }, Tabs());
            web.Click("btNext");
            Assert.Contains("id=\"lblInspectionKey\">" + rows[at + 1] + "<", web.Html);
            Assert.Contains("tabPage1", Tabs());
            Assert.DoesNotContain("tabPageHidden", Tabs());
            Assert.True(web.HasInput("mcInspRecordResults"));
        }

        // V5: Record Results of the action menu opens the record-result screen for this inspection; after Save &
        // Close the viewer shows the new result.
        [Fact]
        public void V5_RecordResultsFromActionMenu()
        {
            Restoring("PROJINSP APPROJ PROJINSPLOG", () =>
            {
                View("JSMITH", 5);
                web.Click("mcInspRecordResults");
                Assert.EndsWith("/ProjInspectionRecordResult.aspx", web.Url.AbsolutePath);
                Assert.Equal("5", web.Value("ebInspectionNo"));
                web.Click("btnSaveClose", F("ebInspectionResult", "PASS", "ebResultDateTime", "2025-06-03 14:00"));
                Assert.EndsWith("/ProjInspectionViewer.aspx", web.Url.AbsolutePath);
                Assert.Equal("PASS", Scalar("SELECT RESULT FROM PROJINSP WHERE APPROJINSPKEY = 5"));
                web.Click("tabPage4");
                Assert.Contains("id=\"tabPage4_c_lblResult\">PASS<", web.Html);
            });
        }

        // The history tab's Record Results: no row gives NoSelectedInspections, one row the single screen,
        // several the group screen.
        [Fact]
        public void V5_HistoryRecordResultsBySelection()
        {
            View("JSMITH", 5);
            web.Click("tabHistory");
            web.Click("btnHistoryRecordResults");
            Assert.Contains("No inspections are selected.", web.TextsOfClass("msgbox"));
            web.Click("btnHistoryRecordResults", F("historyGrid$sel", "6"));
            Assert.EndsWith("/ProjInspectionRecordResult.aspx", web.Url.AbsolutePath);
            Assert.Equal("6", web.Value("ebInspectionNo"));
            web.Click("button2");
            Assert.EndsWith("/ProjInspectionViewer.aspx", web.Url.AbsolutePath);
            web.Click("tabHistory");
            web.Click("btnHistoryRecordResults", F("historyGrid$sel", "5\n6"));
            Assert.EndsWith("/ProjInspectionRecordResultGroup.aspx", web.Url.AbsolutePath);
            Assert.Contains("Main panel", web.Html);
        }
    }
}
