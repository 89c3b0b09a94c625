using System;
using System.Text.RegularExpressions;
using Welririx.Core.Data;
using Xunit;
using static Welririx.CDR.Project.Tests.WebApp;

namespace Welririx.CDR.Project.Tests
{
    // Schedule inspections: the search (SC1), the schedule dialog (SC2), map drawer and GIS picks (SC3).
    [Collection("web")]
    public class ScheduleJobTests
    {
        readonly WebApp web;

        public ScheduleJobTests(WebApp web) { this.web = web; }

        // Signs in, follows the home page's schedule link and searches with these criteria.
        void Search(string emp, params string[] criteria)
        {
            web.SignInAndFollow(emp, "lnkSchedule");
            Assert.True(web.Status == 200, web.Html);
            web.Click("RG$search", F(criteria));
        }

        static object Cell(int key, string column)
        {
            return Db.Scalar("SELECT " + column + " FROM PROJINSP WHERE APPROJINSPKEY = @k", "@k", key);
        }

        // Runs body and puts the inspections (and the template setup) back as they were for the other tests.
        static void Restoring(Action body)
        {
            WebApp.Restoring("PROJINSP", () => { try { body(); } finally { Db.Execute("UPDATE TEMPLATESETUP SET PROPERTYOPTION = @o", "@o", 0); } });
        }

        // SC1: from the home page, the search lists inspections without result that JSMITH may schedule
        // (not 2, 9: resulted; 7: expired application; 10: status APPLIED); the two popups fill their fields.
        [Fact]
        public void SearchFromHomePageWithPopups()
        {
            Search("JSMITH");
            Assert.Equal(new[] { "4", "11", "3", "5", "6", "8" }, web.CheckboxValues("gProjInspections$sel"));
            web.Click("ebInspType$zoom");
            web.Click("SearchGridLayout1$select", F("gdSearch$sel", "3"));
            Assert.Equal("FRAME", web.Value("ebInspType"));
            web.Click("ebApNumber$zoom");
            web.Click("RG$search", F("ebApplicationNumber", "BP-2024"));
            web.Click("RG$select", F("gdSearch$sel", "BP-2024-0001"));
            Assert.Equal("BP-2024-0001", web.Value("ebApNumber"));
            web.Click("RG$search");
            Assert.Equal(new[] { "3" }, web.CheckboxValues("gProjInspections$sel"));
        }

        // The criteria of the view narrow the grid; a date that does not parse is pointed out.
        [Fact]
        public void CriteriaNarrowTheGrid()
        {
            Restoring(() =>
            {
                Db.Execute("UPDATE PROJINSP SET ASSIGNEDTO = @e, ISASSIGNED = 1 WHERE APPROJINSPKEY = 11", "@e", "MJONES");
                Search("JSMITH", "cbUnscheduledOnly", "on");
                Assert.Equal(new[] { "4", "11" }, web.CheckboxValues("gProjInspections$sel"));
                web.Click("RG$search", F("cbUnassignedOnly", "on"));
                Assert.Equal(new[] { "4" }, web.CheckboxValues("gProjInspections$sel"));
                web.Click("RG$search", F("cbUnscheduledOnly", null, "cbUnassignedOnly", null, "srScheduleDate$from", "2025-06-03", "srScheduleDate$to", "2025-06-04"));
                Assert.Equal(new[] { "5", "6" }, web.CheckboxValues("gProjInspections$sel"));
                web.Click("RG$search", F("srScheduleDate$from", "", "srScheduleDate$to", "", "ebSupervisor", "SUPER1", "ebApplType", "Building"));
                Assert.Equal(new[] { "3", "8" }, web.CheckboxValues("gProjInspections$sel"));
                web.Click("RG$search", F("ebSupervisor", "", "ebApplType", "", "ebPriority", "High", "ebAssignedTo", "MJONES"));
                Assert.Equal(new[] { "5" }, web.CheckboxValues("gProjInspections$sel"));
                web.Click("RG$search", F("ebPriority", "", "ebAssignedTo", "", "ebAddrArea", "Springfield", "srScheduleDate$from", "June"));
                Assert.Contains("The value does not fit this field.", web.TextsOfClass("validation"));
            });
        }

        // Rows whose (application type, inspection type) schedule right or application status right the user
        // lacks are dropped: MJONES has no Electrical rights.
        [Fact]
        public void RowsWithoutScheduleRightAreDropped()
        {
            Search("MJONES");
            Assert.Equal(new[] { "4", "11", "3", "8" }, web.CheckboxValues("gProjInspections$sel"));
        }

        // The parcel layout when the template setup says the application location is used, also for one application.
        [Fact]
        public void ParcelLayoutFromTemplateSetup()
        {
            Restoring(() =>
            {
                Db.Execute("UPDATE TEMPLATESETUP SET PROPERTYOPTION = @o", "@o", 1);
                Search("JSMITH", "ebParcel", "012-345-002");
                Assert.True(web.HasInput("ebInspResult"), "not the parcel layout");
                Assert.Equal(new[] { "4" }, web.CheckboxValues("gProjInspections$sel"));
                web.Get("Open.aspx?applet=Welririx.CDR.Project.ProjApplicationViewerApplet&arg=2");
                web.Click("btSchedule");
                Assert.True(web.HasInput("ebInspResult"), "not the parcel layout for one application");
            });
        }

        // Opened for one application (from its viewer), only its inspections assigned to the user are listed.
        [Fact]
        public void SearchForOneApplication()
        {
            web.SignIn("JSMITH");
            web.Get("Open.aspx?applet=Welririx.CDR.Project.ProjApplicationViewerApplet&arg=2");
            web.Click("btSchedule");
            Assert.Equal(new[] { "3", "8" }, web.CheckboxValues("gProjInspections$sel"));
            web.Click("RG$close");
            Assert.EndsWith("/ProjApplicationViewer.aspx", web.Url.AbsolutePath);
        }

        // A Monday at least a week ahead (the seeded schedule conditions allow weekdays from today on).
        static DateTime NextMonday()
        {
            DateTime d = DateTime.Today.AddDays(7);
            return d.AddDays((8 - (int)d.DayOfWeek) % 7).AddHours(9);
        }

        // SC2: two selected inspections get the ticked fields only (date, assignee; not the time preference),
        // both are saved, and the search comes back searched again with no row selected.
        [Fact]
        public void ScheduleSelectedInspections()
        {
            Restoring(() =>
            {
                Search("JSMITH");
                web.Click("button1", F("gProjInspections$sel", "4\n8"));
                Assert.EndsWith("/ProjInspectionSchedule.aspx", web.Url.AbsolutePath);
                Assert.Null(WebApp.Attr(web.FindInput("cbScheduleDate"), "checked"));
                string when = NextMonday().ToString("yyyy-MM-dd HH:mm");
                web.Click("btnSave", F("cbScheduleDate", "on", "ebScheduledDateTime", when, "cbAssignedTo", "on",
                    "ebAssignedTo", "MJONES", "ebTimePreference", "EVE"));
                Assert.EndsWith("/AppletHost.aspx", web.Url.AbsolutePath);
                Assert.Empty(Regex.Matches(web.Html, "\\$sel\" value=\"[^\"]*\" checked"));
                Assert.Contains(when, web.Html);
                foreach (int key in new[] { 4, 8 })
                {
                    Assert.Equal(when + ":00", Cell(key, "SCHEDDTTM"));
                    Assert.Equal("MJONES", Cell(key, "ASSIGNEDTO"));
                    Assert.Equal(1L, Cell(key, "ISSCHEDULED"));
                    Assert.Equal(1L, Cell(key, "ISASSIGNED"));
                    Assert.Equal("JSMITH", Cell(key, "SCHEDULEDBY"));
                }
                Assert.Equal("PM", Cell(4, "TIMEPREF"));
                Assert.Equal("AM", Cell(8, "TIMEPREF"));
            });
        }

        // Nothing selected: the code's message. A stored date saves as it is; the type's schedule condition
        // refuses a Saturday (FRAME: weekdays only) and a past day (FINAL: within the application period); an
        // assignee who is no inspector is refused. Refused saves change nothing.
        [Fact]
        public void ScheduleRulesRefuseOnlyWhatTheyShould()
        {
            Restoring(() =>
            {
                Search("JSMITH");
                web.Click("button1");
                Assert.Contains("Select a row in the grid first.", web.TextsOfClass("msgbox"));
                web.Click("button1", F("gProjInspections$sel", "8"));
                Assert.Equal("2025-06-05 11:00", web.Value("ebScheduledDateTime"));
                web.Click("btnSave", F("hcComments", "Dog in yard"));
                Assert.EndsWith("/AppletHost.aspx", web.Url.AbsolutePath);
                Assert.Equal("Dog in yard", Cell(8, "COMMENTS"));
                web.Click("button1", F("gProjInspections$sel", "8"));
                web.Click("btnSave", F("ebScheduledDateTime", "2025-06-02 11:00"));
                Assert.Contains("not scheduled", string.Join(" ", web.TextsOfClass("msgbox")));
                Assert.Equal("2025-06-05 11:00:00", Cell(8, "SCHEDDTTM"));

                web.Click("btnCancel");
                web.Click("button1", F("gProjInspections$sel", "3"));
                web.Click("btnSave", F("ebScheduledDateTime", NextMonday().AddDays(5).ToString("yyyy-MM-dd HH:mm")));
                Assert.Contains("not scheduled", string.Join(" ", web.TextsOfClass("msgbox")));
                web.Click("btnSave", F("ebScheduledDateTime", NextMonday().ToString("yyyy-MM-dd HH:mm"), "ebAssignedTo", "CLERK1"));
                Assert.Contains("The assigned employee is not an inspector", web.TextsOfClass("validation"));
                web.Click("btnCancel");
                Assert.Equal("2025-06-02 10:00:00", Cell(3, "SCHEDDTTM"));
                Assert.Equal("JSMITH", Cell(3, "ASSIGNEDTO"));
            });
        }

        // SC3: inspections picked on the map drawer are scheduled and the search is searched again; picked on
        // the GIS they are scheduled with no refresh of the search.
        [Fact]
        public void ScheduleFromMapDrawerAndGis()
        {
            Restoring(() =>
            {
                string when = NextMonday().ToString("yyyy-MM-dd HH:mm");
                Search("JSMITH");
                web.Click("MapDrawer1$go", F("MapDrawer1$pick", "4\n11"));
                Assert.EndsWith("/ProjInspectionSchedule.aspx", web.Url.AbsolutePath);
                web.Click("btnSave", F("cbScheduleDate", "on", "ebScheduledDateTime", when));
                Assert.EndsWith("/AppletHost.aspx", web.Url.AbsolutePath);
                Assert.Equal(2, Regex.Matches(web.Html, when).Count);
                Assert.Equal(when + ":00", Cell(4, "SCHEDDTTM"));
                Assert.Equal(when + ":00", Cell(11, "SCHEDDTTM"));

                web.Click("GisViewer$go", F("GisViewer$pick", "5"));
                Assert.EndsWith("/ProjInspectionSchedule.aspx", web.Url.AbsolutePath);
                web.Click("btnSave", F("ebAssignedTo", "JSMITH", "cbCallDate", null, "cbScheduleDate", null, "cbTimePref", null, "cbComments", null));
                Assert.EndsWith("/AppletHost.aspx", web.Url.AbsolutePath);
                Assert.Equal("JSMITH", Cell(5, "ASSIGNEDTO"));
                Assert.Matches("MJONES</td><td>Poles 1-12", web.Html);
            });
        }
    }
}
