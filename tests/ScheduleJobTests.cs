using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Welririx.Core.Data;
using Xunit;

namespace Welririx.CDR.Project.Tests
{
    // Schedule inspections: the search (SC1), the schedule dialog (SC2), map drawer and GIS picks (SC3).
    [Collection("web")]
    public class ScheduleJobTests
    {
        readonly WebApp web;

        public ScheduleJobTests(WebApp web) { this.web = web; }

        // Row keys of a grid (or the pick boxes of a map), in page order.
        List<string> Keys(string grid)
        {
            var keys = new List<string>();
            foreach (Match m in Regex.Matches(web.Html, "name=\"(?:[^\"]*\\$)?" + Regex.Escape(grid) + "\" value=\"([^\"]*)\""))
                keys.Add(m.Groups[1].Value);
            return keys;
        }

        static Dictionary<string, string> F(params string[] kv)
        {
            var d = new Dictionary<string, string>();
            for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
            return d;
        }

        // Signs in, follows the home page's schedule link and searches with these criteria.
        void Search(string emp, params string[] criteria)
        {
            web.SignIn(emp);
            web.Get(WebApp.Attr(Regex.Match(web.Html, "<a id=\"lnkSchedule\"[^>]*>").Value, "href"));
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
            Db.Execute("DROP TABLE IF EXISTS SNAPINSP");
            Db.Execute("CREATE TABLE SNAPINSP AS SELECT * FROM PROJINSP");
            try { body(); }
            finally
            {
                Db.Execute("DELETE FROM PROJINSP");
                Db.Execute("INSERT INTO PROJINSP SELECT * FROM SNAPINSP");
                Db.Execute("DROP TABLE SNAPINSP");
                Db.Execute("UPDATE TEMPLATESETUP SET PROPERTYOPTION = @o", "@o", 0);
            }
        }

        // SC1: from the home page, the search lists inspections without result that JSMITH may schedule
        // (not 2, 9: resulted; 7: expired application; 10: status APPLIED); the two popups fill their fields.
        [Fact]
        public void SearchFromHomePageWithPopups()
        {
            Search("JSMITH");
            Assert.Equal(new[] { "4", "11", "3", "5", "6", "8" }, Keys("gProjInspections$sel"));
            web.Click("ebInspType$zoom");
            web.Click("SearchGridLayout1$select", F("gdSearch$sel", "3"));
            Assert.Equal("FRAME", web.Value("ebInspType"));
            web.Click("ebApNumber$zoom");
            web.Click("RG$search", F("ebApplicationNumber", "BP-2024"));
            web.Click("RG$select", F("gdSearch$sel", "BP-2024-0001"));
            Assert.Equal("BP-2024-0001", web.Value("ebApNumber"));
            web.Click("RG$search");
            Assert.Equal(new[] { "3" }, Keys("gProjInspections$sel"));
        }

        // The criteria of the view narrow the grid; a date that does not parse is pointed out.
        [Fact]
        public void CriteriaNarrowTheGrid()
        {
            Restoring(() =>
            {
                Db.Execute("UPDATE PROJINSP SET ASSIGNEDTO = @e, ISASSIGNED = 1 WHERE APPROJINSPKEY = 11", "@e", "MJONES");
                Search("JSMITH", "cbUnscheduledOnly", "on");
                Assert.Equal(new[] { "4", "11" }, Keys("gProjInspections$sel"));
                web.Click("RG$search", F("cbUnassignedOnly", "on"));
                Assert.Equal(new[] { "4" }, Keys("gProjInspections$sel"));
                web.Click("RG$search", F("cbUnscheduledOnly", null, "cbUnassignedOnly", null, "srScheduleDate$from", "2025-06-03", "srScheduleDate$to", "2025-06-04"));
                Assert.Equal(new[] { "5", "6" }, Keys("gProjInspections$sel"));
                web.Click("RG$search", F("srScheduleDate$from", "", "srScheduleDate$to", "", "ebSupervisor", "SUPER1", "ebApplType", "Building"));
                Assert.Equal(new[] { "3", "8" }, Keys("gProjInspections$sel"));
                web.Click("RG$search", F("ebSupervisor", "", "ebApplType", "", "ebPriority", "High", "ebAssignedTo", "MJONES"));
                Assert.Equal(new[] { "5" }, Keys("gProjInspections$sel"));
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
            Assert.Equal(new[] { "4", "11", "3", "8" }, Keys("gProjInspections$sel"));
        }

        // The parcel layout when the template setup says the application location is used.
        [Fact]
        public void ParcelLayoutFromTemplateSetup()
        {
            Restoring(() =>
            {
                Db.Execute("UPDATE TEMPLATESETUP SET PROPERTYOPTION = @o", "@o", 1);
                Search("JSMITH", "ebParcel", "012-345-002");
                Assert.True(web.HasInput("ebInspResult"), "not the parcel layout");
                Assert.Equal(new[] { "4" }, Keys("gProjInspections$sel"));
            });
        }

        // Opened for one application (from its viewer), only its inspections assigned to the user are listed.
        [Fact]
        public void SearchForOneApplication()
        {
            web.SignIn("JSMITH");
            web.Get("Open.aspx?applet=Welririx.CDR.Project.ProjApplicationViewerApplet&arg=2");
            web.Click("btSchedule");
            Assert.Equal(new[] { "3", "8" }, Keys("gProjInspections$sel"));
            web.Click("RG$close");
            Assert.EndsWith("/ProjApplicationViewer.aspx", web.Url.AbsolutePath);
        }
    }
}
