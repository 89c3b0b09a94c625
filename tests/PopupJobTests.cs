using System.Text.RegularExpressions;
using Welririx.Core.Data;
using Xunit;
using static Welririx.CDR.Project.Tests.WebApp;

namespace Welririx.CDR.Project.Tests
{
    // The five popups: inspection type, inspection, result code, detail type, detail log.
    [Collection("web")]
    public class PopupJobTests
    {
        readonly WebApp web;

        public PopupJobTests(WebApp web) { this.web = web; }

        void Open(string emp, string applet, string args)
        {
            web.SignIn(emp);
            web.Get("Open.aspx?applet=Welririx.CDR.Project." + applet + args);
            Assert.True(web.Status == 200, web.Html);
        }

        // P1: the create form's type lookup lists the Building types JSMITH may create that are in effect,
        // and the picked type's code goes into the form's field.
        [Fact]
        public void TypePopupFromCreateFormReturnsCode()
        {
            Open("JSMITH", "CreateProjInspectionApplet", "&arg=BP-2024-0001");
            web.Click("ebInspectionType$zoom");
            Assert.Equal(new[] { "4", "2", "3" }, web.Keys("gdSearch"));   // FINAL, FOOTING, FRAME: no FIRE (no right), INSUL, FUTURE
            Assert.DoesNotContain("Application Type", web.Html);
            web.Click("RG$select");
            Assert.Contains("Select a row in the grid first.", web.TextsOfClass("msgbox"));
            web.Click("RG$select", F("gdSearch$sel", "3"));
            Assert.EndsWith("/CreateProjInspection.aspx", web.Url.AbsolutePath);
            Assert.Equal("FRAME", web.Value("ebInspectionType"));
        }

        // A type is in effect from its effective date through its expire date, both days included; with
        // "effective only" unchecked every type of the application type is listed.
        [Fact]
        public void TypePopupListsTypesEffectiveToday()
        {
            web.SignIn("JSMITH");
            string day = "strftime('%Y-%m-%d 00:00:00', 'now', 'localtime', ";
            Db.Execute("INSERT INTO PROJINSPTYPE (APPROJINSPTYPEKEY, INSPTYPE, DESCRIPTION, APTYPEKEY, SCHEDFORMULAKEY, ADDONPROCESSSTATEKEY, EFFDT, EXPDT) VALUES "
                + "(901, 'ZTODAY', 'z', 4, 1, 1, " + day + "'+0 day'), " + day + "'+0 day')), "
                + "(902, 'ZPAST', 'z', 4, 1, 1, NULL, " + day + "'-1 day')), "
                + "(903, 'ZNEXT', 'z', 4, 1, 1, " + day + "'+1 day'), NULL)");
            try
            {
                Open("JSMITH", "ProjInspectionTypePopupApplet", "&arg=true&arg=4");   // (modal, Plumbing)
                Assert.Equal(new[] { "10", "901" }, web.Keys("gdSearch"));
                web.Click("RG$search", F("ckEffectiveOnly", null, "ebInspType", "Z"));
                Assert.Equal(new[] { "903", "902", "901" }, web.Keys("gdSearch"));
            }
            finally { Db.Execute("DELETE FROM PROJINSPTYPE WHERE APPROJINSPTYPEKEY > 900"); }
        }

        // The other InitView forms: [None] lists every type with the application type column; must-have-type
        // with [None] lists nothing; a process state limits to its add-on types; a type prefix finds nothing.
        [Fact]
        public void TypePopupInitViewForms()
        {
            Open("JSMITH", "ProjInspectionTypePopupApplet", "&arg=true&arg=1");
            Assert.Contains("Application Type", web.Html);
            Assert.Equal(8, web.Keys("gdSearch").Count);   // with [None]; not INSUL, FUTURE
            Open("JSMITH", "ProjInspectionTypePopupApplet", "&arg=true&arg=1&arg=false&arg=true");
            Assert.Empty(web.Keys("gdSearch"));
            Open("JSMITH", "ProjInspectionTypePopupApplet", "&arg=true&arg=2&arg=3");
            Assert.Equal(new[] { "5", "3" }, web.Keys("gdSearch"));   // FIRE, FRAME: add-on state Framing
            Open("MJONES", "ProjInspectionTypePopupApplet", "&arg=true&arg=3&arg=true");
            Assert.Empty(web.Keys("gdSearch"));   // no Electrical rights
            web.Click("RG$search", F("ebInspType", "NOPE"));
            Assert.Contains("No records.", web.Html);
        }

        // P2: the create form's same-trip lookup searches inspections by number range and street (address
        // container); the picked inspection's key goes into the field.
        [Fact]
        public void InspectionPopupSearchesByRangeAndAddress()
        {
            Open("JSMITH", "CreateProjInspectionApplet", "&arg=BP-2024-0001");
            web.Click("ebSameTripInspNo$zoom");
            Assert.Contains("9 Elm Ct, Shelbyville", web.Html);
            web.Click("RG$search", F("srInspNo$from", "3", "srInspNo$to", "9", "ebStreetName", "Main"));
            Assert.Equal(new[] { "3", "4", "8", "9" }, web.Keys("gdSearch"));
            web.Click("RG$select", F("gdSearch$sel", "4"));
            Assert.EndsWith("/CreateProjInspection.aspx", web.Url.AbsolutePath);
            Assert.Equal("4", web.Value("ebSameTripInspNo"));
        }

        // Inspection viewer -> Inspection Details tab -> Add Inspection Detail.
        void OpenDetailTypePopup(string emp, string inspection)
        {
            Open(emp, "ProjInspectionViewerApplet", "&arg=" + inspection);
            web.Click("tpgInspectionDetailsPage");
            web.Click("gridInspectionDetails$add");
            Assert.EndsWith("/ProjInspectionDetailsPopup.aspx", web.Url.AbsolutePath);
        }

        // P4: the viewer's add-detail lookup lists the Building detail types JSMITH may add (not "Site notes",
        // which has no access item); Select is enabled only with a row ticked and adds the chosen type.
        [Fact]
        public void DetailTypePopupFromViewerAddsDetail()
        {
            try
            {
                OpenDetailTypePopup("JSMITH", "8");
                Assert.Equal(new[] { "3", "4", "2" }, web.Keys("InspectionDetailTypeGrid"));   // by description
                Assert.True(web.IsDisabled("PageNavBar$Select"), "Select enabled without a row");
                web.Post(null, F("InspectionDetailTypeGrid$sel", "4", "InspectionDetailTypeGrid$evt", "sel"));
                Assert.False(web.IsDisabled("PageNavBar$Select"), "Select disabled with a row");
                web.Click("PageNavBar$Select");
                Assert.EndsWith("/ProjInspectionViewer.aspx", web.Url.AbsolutePath);
                Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM PROJINSPDTL WHERE APPROJINSPKEY = 8 AND APPROJINSPDTLTYPEKEY = 4"));
            }
            finally { Db.Execute("DELETE FROM PROJINSPDTL WHERE APPROJINSPKEY = 8"); }
        }

        // A detail type whose "Add" right the user lacks is dropped from the list.
        [Fact]
        public void DetailTypeWithoutAddRightIsDropped()
        {
            web.SignIn("JSMITH");
            const string right = "(SELECT ACCESSID FROM ACCESSITEM WHERE PATH = 'CDR/Project/Details/Inspection/Nailing/Add')";
            Db.Execute("DELETE FROM ACCESSRIGHT WHERE EMPLOYEEID = 'JSMITH' AND ACCESSID = " + right);
            try
            {
                OpenDetailTypePopup("JSMITH", "8");
                Assert.Equal(new[] { "4", "2" }, web.Keys("InspectionDetailTypeGrid"));
            }
            finally { Db.Execute("INSERT INTO ACCESSRIGHT (EMPLOYEEID, ACCESSID) SELECT 'JSMITH', " + right); }
        }

        // P5: the detail's zoom in the viewer's Inspection Details tab opens its change log.
        [Fact]
        public void DetailLogFromViewerShowsDetailAndLogRows()
        {
            Open("JSMITH", "ProjInspectionViewerApplet", "&arg=3");
            web.Click("tpgInspectionDetailsPage");
            Match zoom = Regex.Match(web.Html, "href=\"([^\"]*ProjInspectionDetailLogApplet[^\"]*)\"");
            Assert.True(zoom.Success, web.Html);
            web.Get(System.Web.HttpUtility.HtmlDecode(zoom.Groups[1].Value));
            Assert.EndsWith("/ProjInspectionDetailLog.aspx", web.Url.AbsolutePath);
            Assert.Equal("Weather conditions", web.Value("ebDescription"));
            Assert.Contains("Detail added.", web.Html);
            Assert.Contains("Detail changed.", web.Html);
            Assert.DoesNotContain("2024-03-01", web.Html);   // the other detail's log
        }

        // Record-results search -> several inspections -> the group page's result-code lookup.
        void OpenResultCodePopup(params string[] inspections)
        {
            Open("JSMITH", "ProjInspectionRecordResultSearchApplet", "");
            web.Click("button1", F("gProjInspections$sel", string.Join("\n", inspections)));
            Assert.EndsWith("/ProjInspectionRecordResultGroup.aspx", web.Url.AbsolutePath);
            web.Click("ebInspResult$zoom");
            Assert.EndsWith("/ProjInspectionResultCodePopup.aspx", web.Url.AbsolutePath);
        }

        // P3: two FRAME inspections share the "Building results" group: only its codes in effect are listed;
        // search by code, clear, Select without a row stays, Select with one returns the code.
        [Fact]
        public void ResultCodePopupFromGroupPageReturnsCode()
        {
            OpenResultCodePopup("3", "7");
            Assert.Equal(new[] { "APPR", "COMPLY", "CORR", "FAIL", "PART", "PASS" }, web.Keys("gInspResult"));
            web.Click("btnSearch", F("ebResultCode", "P*"));
            Assert.Equal(new[] { "PART", "PASS" }, web.Keys("gInspResult"));
            web.Click("btnClear");
            Assert.Equal("", web.Value("ebResultCode"));
            web.Click("btnSelect");
            Assert.EndsWith("/ProjInspectionResultCodePopup.aspx", web.Url.AbsolutePath);
            web.Click("btnSelect", F("gInspResult$sel", "PASS"));
            Assert.EndsWith("/ProjInspectionRecordResultGroup.aspx", web.Url.AbsolutePath);
            Assert.Equal("PASS", web.Value("ebInspResult"));
        }

        // Filter groups narrow the codes only for one shared type; "effective only" unchecked lists expired
        // codes in both branches (the group branch reads the page's ckEffectiveOnly too).
        [Fact]
        public void ResultCodesNarrowedByFilterGroupOfOneType()
        {
            OpenResultCodePopup("3", "7");
            web.Click("btnSearch", F("ckEffectiveOnly", null));
            Assert.Equal(new[] { "APPR", "COMPLY", "CORR", "FAIL", "OLD", "PART", "PASS" }, web.Keys("gInspResult"));
            OpenResultCodePopup("3", "6");   // FRAME and SERVICE: no narrowing
            Assert.Equal(new[] { "APPR", "CANC", "COMPLY", "CORR", "FAIL", "PART", "PASS" }, web.Keys("gInspResult"));
            web.Click("btnSearch", F("ckEffectiveOnly", null));
            Assert.Contains("NEWCODE", web.Keys("gInspResult"));
            Assert.Contains("OLD", web.Keys("gInspResult"));
        }

        // A code no inspection uses is deleted and the list reloads; one in use stays, with the message.
        [Fact]
        public void ResultCodeDeletedOnlyWhenUnused()
        {
            web.SignIn("JSMITH");
            Db.Execute("INSERT INTO PROJINSPRESULT (RESULT, DESCRIPTION, CHECKPARTIAL, RESULTACTION) VALUES ('ZDEL', 'Unused', 0, 0)");
            OpenResultCodePopup("3", "6");
            web.Click("gInspResult$del", F("gInspResult$sel", "PASS"));
            Assert.Contains("The result code cannot be deleted because it is currently in use.", web.TextsOfClass("msgbox"));
            Assert.Contains("PASS", web.Keys("gInspResult"));
            Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM PROJINSPRESULT WHERE RESULT = 'PASS'"));
            web.Click("gInspResult$del", F("gInspResult$sel", "ZDEL"));
            Assert.Empty(web.TextsOfClass("msgbox"));
            Assert.DoesNotContain("ZDEL", web.Keys("gInspResult"));
            Assert.Contains("PASS", web.Keys("gInspResult"));
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM PROJINSPRESULT WHERE RESULT = 'ZDEL'"));
        }
    }
}
