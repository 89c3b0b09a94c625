using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Welririx.Core.Data;
using Xunit;
using static Welririx.CDR.Project.Tests.WebApp;

namespace Welririx.CDR.Project.Tests
{
    // Record-results search (S1), record results for map picks (S2), the inspector's to-do list (T1).
    [Collection("web")]
    public class SearchJobTests
    {
        readonly WebApp web;

        public SearchJobTests(WebApp web) { this.web = web; }

        static string Result(int key)
        {
            return Convert.ToString(Db.Scalar("SELECT RESULT FROM PROJINSP WHERE APPROJINSPKEY = @k", "@k", key));
        }

        // Runs body and puts back the tables a recorded result changes, for the other tests.
        static void Restoring(Action body) => WebApp.Restoring("PROJINSP APPROJ PROJINSPLOG", body);

        // Signs JSMITH in and follows the home page's record-results link.
        void OpenSearch()
        {
            web.SignInAndFollow("JSMITH", "lnkRecord");
            Assert.True(web.Status == 200, web.Html);
        }

        // S1: the search lists JSMITH's inspections without result (not 2, 9: resulted; 4, 5, 11: not his);
        // one selected row opens the record-result screen; after the save the grid is searched again.
        [Fact]
        public void RecordResultsForTheSelectedRow()
        {
            Restoring(() =>
            {
                OpenSearch();
                Assert.Equal(new[] { "10", "7", "3", "6", "8" }, web.CheckboxValues("gProjInspections$sel"));
                web.Click("button1", F("gProjInspections$sel", "3"));
                Assert.EndsWith("/ProjInspectionRecordResult.aspx", web.Url.AbsolutePath);
                Assert.Equal("3", web.Value("ebInspectionNo"));
                web.Click("btnSaveClose", F("ebInspectionResult", "PASS", "ebResultDateTime", "2025-06-02 11:00"));
                Assert.Equal("PASS", Result(3));
                Assert.EndsWith("/AppletHost.aspx", web.Url.AbsolutePath);
                Assert.Equal(new[] { "10", "7", "6", "8" }, web.CheckboxValues("gProjInspections$sel"));
            });
        }

        // No selection gives the message; several rows open the group screen; a cancelled screen leaves the grid
        // and its selection as they were; a save searches again and clears the selection.
        [Fact]
        public void RecordResultsWithNoneOrSeveralRows()
        {
            Restoring(() =>
            {
                OpenSearch();
                web.Click("button1");
                Assert.Contains("No inspections are selected in the grid.", web.TextsOfClass("msgbox"));
                web.Click("button1", F("gProjInspections$sel", "6\n8"));
                Assert.EndsWith("/ProjInspectionRecordResultGroup.aspx", web.Url.AbsolutePath);
                Assert.Equal(new[] { "6", "8" }, web.CheckboxValues("gInspections$sel"));
                web.Click("nbCancel");
                Assert.Equal(new[] { "6", "8" }, web.CheckboxValues("gProjInspections$sel", true));
                web.Click("button1");
                web.Click("nbSave", F("ebInspResult", "PASS", "ebInspResultDate", "2025-06-05 12:00"));
                Assert.Equal("PASS", Result(6));
                Assert.Equal(new[] { "10", "7", "3", "8" }, web.CheckboxValues("gProjInspections$sel"));
                Assert.Empty(web.CheckboxValues("gProjInspections$sel", true));
            });
        }

        // The group name popup opens filtered by the typed text and writes the chosen name back; the application
        // popup writes the chosen number; the inspector box narrows too. Each search keeps to JSMITH's list.
        [Fact]
        public void CriteriaThroughThePopups()
        {
            OpenSearch();
            web.Click("ebGroupName$zoom", F("ebGroupName", "Main"));
            Assert.Equal("Main", web.Value("ebGroupName"));
            Assert.Equal(new[] { "2" }, web.CheckboxValues("gdSearch$sel"));
            web.Click("RG$select", F("gdSearch$sel", "2"));
            Assert.Equal("Main Street Subdivision", web.Value("ebGroupName"));
            web.Click("RG$search");
            Assert.Equal(new[] { "3", "8" }, web.CheckboxValues("gProjInspections$sel"));

            web.Click("ebApNumber$zoom", F("ebGroupName", ""));
            web.Click("RG$select", F("gdSearch$sel", "PL-2024-0001"));
            Assert.Equal("PL-2024-0001", web.Value("ebApNumber"));
            web.Click("RG$search");
            Assert.Equal(new[] { "10" }, web.CheckboxValues("gProjInspections$sel"));

            web.Click("RG$search", F("ebApNumber", "", "ebInspector", "MJONES"));
            Assert.Empty(web.CheckboxValues("gProjInspections$sel"));
            web.Click("RG$search", F("ebInspector", "JSMITH"));
            Assert.Equal(5, web.CheckboxValues("gProjInspections$sel").Count);
        }

        // Opened for one application (its viewer's Record Results button): only that application's inspections.
        [Fact]
        public void SearchForOneApplication()
        {
            OpenSearch();
            web.Get(WebApp.Attr(Regex.Match(web.Html, "<a class=\"zoom\" href=\"[^\"]*ProjApplicationViewerApplet&amp;arg=2\"").Value, "href"));
            Assert.EndsWith("/ProjApplicationViewer.aspx", web.Url.AbsolutePath);
            web.Click("btRecordResults");
            Assert.Equal(new[] { "3", "8" }, web.CheckboxValues("gProjInspections$sel"));
            web.Click("RG$close");
            Assert.EndsWith("/ProjApplicationViewer.aspx", web.Url.AbsolutePath);
        }

        // S2: inspections picked on the map open the group screen (several) or the single screen (one); a save
        // from there records the result but, with no callback, does not search the grid again.
        [Fact]
        public void RecordResultsForMapPicks()
        {
            Restoring(() =>
            {
                OpenSearch();
                Assert.Equal(web.CheckboxValues("gProjInspections$sel"), web.CheckboxValues("MapDrawer1$pick"));
                web.Click("MapDrawer1$go", F("MapDrawer1$pick", "10\n7"));
                Assert.EndsWith("/ProjInspectionRecordResultGroup.aspx", web.Url.AbsolutePath);
                Assert.Equal(new[] { "10", "7" }, web.CheckboxValues("gInspections$sel"));
                web.Click("nbCancel");
                web.Click("MapDrawer1$go", F("MapDrawer1$pick", "10"));
                Assert.EndsWith("/ProjInspectionRecordResult.aspx", web.Url.AbsolutePath);
                Assert.Equal("10", web.Value("ebInspectionNo"));
                web.Click("btnSaveClose", F("ebInspectionResult", "PASS", "ebResultDateTime", "2025-06-02 11:00"));
                Assert.Equal("PASS", Result(10));
                Assert.Contains("10", web.CheckboxValues("gProjInspections$sel"));
            });
        }

        const string ToDo = "gToDoProjInspectionCheckToDoListApplet";

        // Clicks a submit of the home page's form (the first forms on the page are the entry forms).
        void HomeClick(string button, Dictionary<string, string> fields = null) { web.Post("Default.aspx", fields, button); }

        // T1: the to-do list shows JSMITH's open inspections (not 7: application expired) with its zooms; Record
        // Results opens the screen for the selected row and the list is reloaded afterwards.
        [Fact]
        public void ToDoListRecordResults()
        {
            Restoring(() =>
            {
                web.SignIn("JSMITH");
                Assert.Equal(new[] { "10", "3", "6", "8" }, web.CheckboxValues(ToDo + "$sel"));
                Assert.Contains("ProjInspectionViewerApplet&amp;arg=3\">3</a>", web.Html);
                Assert.Contains("ProjApplicationViewerApplet&amp;arg=2\">BP-2024-0001</a>", web.Html);
                Assert.Contains("<td>12 Main St, Springfield</td>", web.Html);
                HomeClick(ToDo + "$cmd0", F(ToDo + "$sel", "8"));
                Assert.EndsWith("/ProjInspectionRecordResult.aspx", web.Url.AbsolutePath);
                Assert.Equal("8", web.Value("ebInspectionNo"));
                web.Click("btnSaveClose", F("ebInspectionResult", "APPR", "ebResultDateTime", "2025-06-05 12:00"));
                Assert.Equal("APPR", Result(8));
                Assert.EndsWith("/Default.aspx", web.Url.AbsolutePath);
                Assert.Equal(new[] { "10", "3", "6" }, web.CheckboxValues(ToDo + "$sel"));
                HomeClick(ToDo + "$cmd0");
                Assert.Equal("/Default.aspx", web.Url.AbsolutePath);
            });
        }

        // Another inspector's list: the popup lists inspectors only (not CLERK1); the chosen one goes into the box
        // and Reload shows that inspector's list; an emptied box reloads the signed-in inspector's list.
        [Fact]
        public void ToDoListOfAnotherInspector()
        {
            web.SignIn("JSMITH");
            HomeClick("ebInspector$zoom");
            Assert.Contains("MJONES", web.CheckboxValues("gdSearch$sel"));
            Assert.DoesNotContain("CLERK1", web.CheckboxValues("gdSearch$sel"));
            web.Click("RG$select", F("gdSearch$sel", "MJONES"));
            Assert.EndsWith("/Default.aspx", web.Url.AbsolutePath);
            Assert.Equal("MJONES", web.Value("ebInspector"));
            HomeClick("btnReload");
            Assert.Equal(new[] { "5" }, web.CheckboxValues(ToDo + "$sel"));
            HomeClick("btnReload", F("ebInspector", ""));
            Assert.Equal(new[] { "10", "3", "6", "8" }, web.CheckboxValues(ToDo + "$sel"));
        }

        // The list's filters: a recorded result takes an inspection off; an application expiring today or after
        // keeps it on.
        [Fact]
        public void ToDoListResultAndExpiryFilters()
        {
            Restoring(() =>
            {
                string today = DateTime.Today.ToString("yyyy-MM-dd HH:mm:ss");
                Db.Execute("UPDATE PROJINSP SET RESULT = @r WHERE APPROJINSPKEY = 3", "@r", "PASS");
                Db.Execute("UPDATE APPROJ SET EXPIREDTTM = @d WHERE APPROJKEY = 5", "@d", DateTime.Today.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"));
                Db.Execute("UPDATE APPROJ SET EXPIREDTTM = @d WHERE APPROJKEY = 4", "@d", today);
                web.SignIn("JSMITH");
                Assert.Equal(new[] { "10", "7", "6", "8" }, web.CheckboxValues(ToDo + "$sel"));
            });
        }

        // After Record Results from another inspector's list, and on a later visit, the list stays that inspector's.
        [Fact]
        public void ToDoListOfAnotherInspectorAfterRecordResults()
        {
            Restoring(() =>
            {
                Db.Execute("UPDATE PROJINSP SET ASSIGNEDTO = @e WHERE APPROJINSPKEY = 11", "@e", "MJONES");
                web.SignIn("JSMITH");
                HomeClick("btnReload", F("ebInspector", "MJONES"));
                HomeClick(ToDo + "$cmd0", F(ToDo + "$sel", "11"));
                web.Click("btnSaveClose", F("ebInspectionResult", "APPR", "ebResultDateTime", "2025-06-05 12:00"));
                Assert.Equal("APPR", Result(11));
                Assert.Equal(new[] { "5" }, web.CheckboxValues(ToDo + "$sel"));
                web.Get("Default.aspx");
                Assert.Equal(new[] { "5" }, web.CheckboxValues(ToDo + "$sel"));
            });
        }
    }
}
