using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Welririx.Core.Data;
using Xunit;
using static Welririx.CDR.Project.Tests.WebApp;

namespace Welririx.CDR.Project.Tests
{
    // The inspection viewer (ProjInspectionViewerApplet), jobs V1..V8.
    [Collection("web")]
    public class ViewerJobTests
    {
        readonly WebApp web;

        public ViewerJobTests(WebApp web) { this.web = web; }

        // The home page's "View Inspection" form.
        void View(string emp, int inspection)
        {
            web.SignIn(emp);
            web.Get("Open.aspx?applet=Welririx.CDR.Project.ProjInspectionViewerApplet&arg=" + inspection);
            At("ProjInspectionViewer");
            NoError();
        }

        // Names of the tabs shown.
        List<string> Tabs() { return Found("class=\"wx-tab[^\"]*\" name=\"([^\"]+)\"").ToList(); }

        IEnumerable<string> Found(string rx) { return Regex.Matches(web.Html, rx).Cast<Match>().Select(m => m.Groups[1].Value); }

        static string Insp(string column, int key) { return Q("SELECT " + column + " FROM PROJINSP WHERE APPROJINSPKEY = " + key); }

        void At(string page) { Assert.EndsWith("/" + page + ".aspx", web.Url.AbsolutePath); }

        void Shows(int key) { Assert.Contains("id=\"lblInspectionKey\">" + key + "<", web.Html); }

        void NoError() { Assert.Empty(web.TextsOfClass("errorbox")); }

        // V1: the viewer shows every tab JSMITH may see, the site tab without the asset box (no licence), and
        // Record Results in the action menu.
        [Fact]
        public void V1_OpenViewerByNumber()
        {
            View("JSMITH", 3);
            Shows(3);
            Assert.Equal("BP-2024-0001", web.Value("ebApplicationNumber"));
            Assert.Equal(10, Tabs().Count);
            Assert.True(web.HasInput("mcInspRecordResults"));
            web.Click("tabPage3");
            Assert.Equal("12 Main St, Springfield", web.Value("ebAddress"));
            Assert.False(web.HasInput("ebAsset"));
        }

        // Rights on the type and status paths decide tabs and actions: MJONES has no Electrical rights (placeholder
        // tab only), CLERK1 may view but not record results (no action, no history link).
        [Fact]
        public void V1_RightsAndConstraintsOnTabsAndFields()
        {
            View("MJONES", 6);
            Assert.Equal(new[] { "tabPageHidden" }, Tabs());
            Assert.Contains("You do not have access to view", web.Html);
            Assert.False(web.HasInput("mcInspRecordResults"));
            View("CLERK1", 3);
            Assert.Equal(10, Tabs().Count);
            Assert.False(web.HasInput("mcInspRecordResults"));
            web.Click("tabHistory");
            Assert.False(web.HasInput("btnHistoryRecordResults"));
            // Milestone constraints: Foundation (BP-2024-0002) hides the site tab; Final (BP-2024-0003) the priority box.
            View("JSMITH", 9);
            Assert.DoesNotContain("tabPage3", Tabs());
            View("JSMITH", 11);
            Assert.Contains("tabPage3", Tabs());
            web.Click("tabPage2");
            Assert.False(web.HasInput("ebPriority"));
            Assert.Equal("Alteration", web.Value("ebWorkType"));
        }

        // V2: each tab click loads its view.
        [Fact]
        public void V2_SwitchTabs()
        {
            View("JSMITH", 3);
            var expect = new[] {
                "tabPage2", "Main Street Subdivision", "tabPage4", "Inspection Comments", "tabPage5", "Fireblocking missing",
                "tpgInspectionDetailsPage", "Weather conditions", "tpgApplicationDetailsPage", "Acme Builders",
                "tabPage6", "AttachmentsCtl1", "tabPage7", "Inspection created.", "tabHistory", "Foundation, all sides" };
            for (int i = 0; i < expect.Length; i += 2)
            {
                web.Click(expect[i]);
                NoError();
                Assert.Contains(expect[i + 1], web.Html);
            }
        }

        // V3: Edit makes the fields editable; Save stores the change.
        [Fact]
        public void V3_EditAndSaveInspection()
        {
            WebApp.Restoring("PROJINSP", () =>
            {
                View("JSMITH", 6);
                Assert.True(web.IsReadOnly("ebTimePreference"));
                web.Click("btEdit");
                Assert.False(web.IsReadOnly("ebTimePreference"));
                web.Click("btUpdate", F("ebTimePreference", "PM"));
                Assert.Contains("The record was saved.", web.TextsOfClass("msgbox"));
                Assert.Equal("PM", Insp("TIMEPREF", 6));
            });
        }

        // Edit needs the Update right (else NoEditAccess); a new time must meet the schedule condition (SERVICE:
        // weekdays only), else nothing is saved.
        [Fact]
        public void V3_EditNeedsRightsAndScheduleCondition()
        {
            View("CLERK1", 6);
            web.Click("btEdit");
            Assert.Contains("You do not have the right to change this inspection.", web.TextsOfClass("msgbox"));
            Assert.True(web.IsReadOnly("ebScheduledDateTime"));
            View("JSMITH", 6);
            web.Click("btEdit");
            web.Click("btUpdate", F("ebScheduledDateTime", "2025-06-07 10:00"));
            Assert.Contains("does not meet the schedule condition", string.Join(" ", web.TextsOfClass("errorbox")));
            Assert.Equal("2025-06-04 08:00:00", Insp("SCHEDDTTM", 6));
        }

        // Inspection numbers of the home page's to-do list (viewer zoom links), in row order.
        List<int> ToDoZooms() { return Found("ProjInspectionViewerApplet&amp;arg=(\\d+)\"").Select(int.Parse).ToList(); }

        void ZoomFromToDo(int key)
        {
            web.Get(WebApp.Attr(Regex.Match(web.Html, "<a [^>]*ProjInspectionViewerApplet&amp;arg=" + key + "\"").Value, "href"));
            Shows(key);
        }

        // V4: opened from the to-do list, Next and Previous step through that list's inspections.
        [Fact]
        public void V4_NextAndPrevious()
        {
            web.SignIn("JSMITH");
            List<int> rows = ToDoZooms();
            Assert.True(rows.Count >= 3, web.Html);
            ZoomFromToDo(rows[1]);
            web.Click("btNext");
            Shows(rows[2]);
            web.Click("btPrevious");
            web.Click("btPrevious");
            Shows(rows[0]);
        }

        // Next recomputes tabs and actions: from PL-2024-0001 (APPLIED, no rights) to one JSMITH may see.
        [Fact]
        public void V4_NextRecomputesAccess()
        {
            web.SignIn("JSMITH");
            List<int> rows = ToDoZooms();
            int at = rows.IndexOf(10);
            Assert.True(at >= 0 && at < rows.Count - 1, web.Html);
            ZoomFromToDo(10);
            Assert.Equal(new[] { "tabPageHidden" }, Tabs());
            web.Click("btNext");
            Shows(rows[at + 1]);
            Assert.Equal(10, Tabs().Count);
            Assert.True(web.HasInput("mcInspRecordResults"));
            // Next from 11 (Final: priority hidden) to 3 (Framing: no priority constraint) shows the priority again.
            WebApp.Restoring("PROJINSP", () =>
            {
                Db.Execute("UPDATE PROJINSP SET ASSIGNEDTO = 'JSMITH', ISASSIGNED = 1 WHERE APPROJINSPKEY = 11");
                web.SignIn("JSMITH");
                ZoomFromToDo(11);
                web.Click("tabPage2");
                Assert.False(web.HasInput("ebPriority"));
                web.Click("btNext");
                Shows(3);
                Assert.True(web.HasInput("ebPriority"));
            });
        }

        // V5: the action menu's Record Results; after Save & Close the viewer shows the new result.
        [Fact]
        public void V5_RecordResultsFromActionMenu()
        {
            WebApp.Restoring("PROJINSP APPROJ PROJINSPLOG", () =>
            {
                View("JSMITH", 5);
                web.Click("mcInspRecordResults");
                Assert.Equal("5", web.Value("ebInspectionNo"));
                web.Click("btnSaveClose", F("ebInspectionResult", "PASS", "ebResultDateTime", "2025-06-03 14:00"));
                At("ProjInspectionViewer");
                Assert.Equal("PASS", Insp("RESULT", 5));
                web.Click("tabPage4");
                Assert.Contains("id=\"tabPage4_c_lblResult\">PASS<", web.Html);
            });
        }

        // The history tab's Record Results: no row: NoSelectedInspections; one: single screen; several: group.
        [Fact]
        public void V5_HistoryRecordResultsBySelection()
        {
            View("JSMITH", 5);
            web.Click("tabHistory");
            web.Click("btnHistoryRecordResults");
            Assert.Contains("No inspections are selected.", web.TextsOfClass("msgbox"));
            web.Click("btnHistoryRecordResults", F("historyGrid$sel", "6"));
            Assert.Equal("6", web.Value("ebInspectionNo"));
            web.Click("button2");
            web.Click("tabHistory");
            web.Click("btnHistoryRecordResults", F("historyGrid$sel", "5\n6"));
            At("ProjInspectionRecordResultGroup");
        }

        // V6: inspection detail added (detail-type popup) and deleted; application detail added, edited, deleted.
        [Fact]
        public void V6_AddEditDeleteDetails()
        {
            WebApp.Restoring("PROJINSPDTL PROJINSPDTLLOG APPROJDTL", () =>
            {
                View("JSMITH", 3);
                web.Click("tpgInspectionDetailsPage");
                web.Click("gridInspectionDetails$add");
                web.Tick("InspectionDetailTypeGrid", "3");
                web.Click("PageNavBar$Select");
                Assert.Contains("Nailing schedule", web.Html);
                string key = Q("SELECT APPROJINSPDTLKEY FROM PROJINSPDTL WHERE APPROJINSPKEY = 3 AND APPROJINSPDTLTYPEKEY = 3");
                web.Click("gridInspectionDetails$del", F("gridInspectionDetails$sel", key));
                NoError();
                Assert.Equal("0", Q("SELECT COUNT(*) FROM PROJINSPDTL WHERE APPROJINSPDTLKEY = " + key));
                web.Click("tpgApplicationDetailsPage");
                web.Click("gridApplicationDetails$add");
                web.Tick("ApplicationDetailTypeGrid", "3");
                web.Click("PageNavBar$Select");
                Assert.Contains(">Valuation<", web.Html);
                key = Q("SELECT APPROJDTLKEY FROM APPROJDTL WHERE APPROJKEY = 2 AND APDTLTYPEKEY = 3");
                web.Click("btnEditApplicationDetails");
                web.Tick("gridDetails", key);
                web.Click("btSaveDetail", F("ebDetailValue", "400000"));
                web.Click("btClose");
                Assert.Contains(">400000<", web.Html);
                web.Click("gridApplicationDetails$del", F("gridApplicationDetails$sel", key));
                NoError();
                Assert.Equal("0", Q("SELECT COUNT(*) FROM APPROJDTL WHERE APPROJDTLKEY = " + key));
            });
        }

        // Delete needs the detail type's Delete right ("Site notes" has none: message, row kept); CLERK1 may neither
        // add nor delete.
        [Fact]
        public void V6_DetailRights()
        {
            WebApp.Restoring("PROJINSPDTL", () =>
            {
                Db.Execute("INSERT INTO PROJINSPDTL (APPROJINSPDTLKEY, APPROJINSPKEY, APPROJINSPDTLTYPEKEY) VALUES (90, 3, 6)");
                View("JSMITH", 3);
                web.Click("tpgInspectionDetailsPage");
                web.Click("gridInspectionDetails$del", F("gridInspectionDetails$sel", "90"));
                Assert.Contains("User does not have access to delete Site notes inspection details.", web.TextsOfClass("validation"));
                Assert.Equal("1", Q("SELECT COUNT(*) FROM PROJINSPDTL WHERE APPROJINSPDTLKEY = 90"));
                View("CLERK1", 3);
                web.Click("tpgInspectionDetailsPage");
                Assert.False(web.HasInput("gridInspectionDetails$del") || web.HasInput("gridInspectionDetails$add"));
            });
        }

        // V7: application, address, parcel, property viewers open from the fields; Close returns. No property
        // (BP-2020-0007): nothing opens.
        [Fact]
        public void V7_OpenRelatedRecords()
        {
            View("JSMITH", 3);
            string[] z = { "ebApplicationNumber", "ProjApplicationViewer", "Building", "ebAddress", "AddressViewer", "Main St",
                "ebParcel", "ParcelViewer", "012-345-001", "ebPropertyID", "PropertyViewer", "Lot 1" };
            for (int i = 0; i < z.Length; i += 3)
            {
                if (i > 0) web.Click("tabPage3");
                web.Click(z[i] + "$zoom");
                At(z[i + 1]);
                Assert.Contains(z[i + 2], web.Html);
                web.Click("btClose");
                At("ProjInspectionViewer");
            }
            View("JSMITH", 7);
            web.Click("tabPage3");
            web.Click("ebPropertyID$zoom");
            At("ProjInspectionViewer");
        }

        // V8: the same-trip lookup opens the inspection popup; the picked number goes into the field, Save stores it.
        [Fact]
        public void V8_PickSameTripInspection()
        {
            WebApp.Restoring("PROJINSP", () =>
            {
                View("JSMITH", 6);
                web.Click("btEdit");
                web.Click("ebInspSameTripInsp$zoom");
                web.Click("RG$select", F("gdSearch$sel", "5"));
                Assert.Equal("5", web.Value("ebInspSameTripInsp"));
                web.Click("btUpdate");
                Assert.Equal("5", Insp("SAMETRIPINSPKEY", 6));
            });
        }

        // A value that does not convert shows its message and does not run Save.
        [Fact]
        public void V3_SaveWithBadValue()
        {
            View("JSMITH", 3);
            web.Click("btEdit");
            web.Click("btUpdate", F("ebScheduledDateTime", "31/31/2025"));
            Assert.Contains("Enter a date (yyyy-MM-dd HH:mm).", web.TextsOfClass("validation"));
            Assert.DoesNotContain("The record was saved.", web.TextsOfClass("msgbox"));
        }

        // Save without Edit does nothing.
        [Fact]
        public void V3_SaveWithoutEdit()
        {
            View("CLERK1", 9);
            web.Click("btUpdate");
            Assert.DoesNotContain("The record was saved.", web.TextsOfClass("msgbox"));
        }
    }
}
