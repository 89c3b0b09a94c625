/*
 * xUnit tests that drive the page for recording one inspection's result through the shared WebApp
 * fixture of the "web" collection. Each test signs in, posts forms with Click and F(...)
 * name/value pairs, checks page values, and reads the database back with Q. Every test that writes
 * data runs inside Restoring, so the listed tables are put back afterwards. Most tests first call
 * OpenFromSearch, which signs in JSMITH and lands on the page of the ticked inspection; every
 * later click acts on whatever page the fixture's session is showing.
 */
using System;
using Welririx.Core.Data;
using Xunit;
using static Welririx.CDR.Project.Tests.WebApp;

namespace Welririx.CDR.Project.Tests
{
    // Recording the result of one inspection (ProjInspectionRecordResultApplet).
    [Collection("web")]
    public class RecordJobTests
    {
        /// <summary>
        /// The fixture is shared by the collection, so its session and current page carry over from
        /// one call to the next within a test.
        /// </summary>
        readonly WebApp web;

        public RecordJobTests(WebApp web) { this.web = web; }

        /// <summary>
        /// Key is an object so that both ints and the string keys returned by Q fit; cols may be an
        /// SQL expression, for example "RESULT || '|' || ISPARTIAL" yields "COMPLY|1".
        /// </summary>
        static string Insp(object key, string cols) { return Q("SELECT " + cols + " FROM PROJINSP WHERE APPROJINSPKEY = " + key); }

        /// <summary>
        /// GROUP_CONCAT joins the statuses with commas, for example "V,V,C" for three violations.
        /// </summary>
        static string Viols(int key) { return Q("SELECT GROUP_CONCAT(VIOLSTATUS) FROM PROJINSPVIOL WHERE APPROJINSPKEY = " + key); }

        /// <summary>
        /// Joining with "|" makes a single message compare equal to its text, and no message gives
        /// "".
        /// </summary>
        string Texts(string cls) { return string.Join("|", web.TextsOfClass(cls)); }

        // Runs body, then puts the tables back for the other tests.
        static void Restoring(Action body) => WebApp.Restoring("PROJINSP APPROJ PROJINSPLOG PROJINSPVIOL PROJINSPDTL PROJINSPDTLLOG APPROJDTL PROJINSPRESULT", body);

        // JSMITH: home page, record-results link, the inspection ticked, Record Results.
        void OpenFromSearch(int inspection)
        {
            web.SignInAndFollow("JSMITH", "lnkRecord");
            // On the search page, button1 is Record Results and acts on the rows posted in
            // gProjInspections$sel.
            web.Click("button1", F("gProjInspections$sel", inspection.ToString()));
            At("ProjInspectionRecordResult.aspx");
            // These checks confirm that the requested inspection loaded and that no error box
            // appeared before the test goes on.
            Assert.Equal(inspection.ToString(), web.Value("ebInspectionNo"));
            Assert.Empty(web.TextsOfClass("errorbox"));
        }

        /// <summary>
        /// Url.AbsolutePath leaves out the query string, so only the page name is compared.
        /// </summary>
        void At(string page) { Assert.EndsWith("/" + page, web.Url.AbsolutePath); }

        /// <summary>
        /// The search page is recognised by its heading text together with the grid's
        /// gProjInspections$present input.
        /// </summary>
        void AtSearch() { Assert.Contains("Record Inspection Results", web.Html); Assert.True(web.HasInput("gProjInspections$present")); }

        // R1: opened from the search, each tab shows its part (violations: the embedded grid applet).
        [Fact]
        public void R1_OpenFromSearchFillsEveryTab()
        {
            OpenFromSearch(3);
            Assert.Equal("BP-2024-0001", web.Value("ebApplicationNumber"));
            Assert.False(web.IsDisabled("btnAssignInspection"));
            web.Click("tpgCodeViolations");
            // Inspection 3 has violations 2, 3 and 4, which is why Viols(3) returns three statuses
            // in the later tests.
            Assert.Equal(new[] { "2", "3", "4" }, web.Keys("gInspCodeViols"));
            web.Click("tpgConditions");
            Assert.Contains("Framing", web.Html);
            web.Click("tpgProblems");
            Assert.Contains("Call before arrival.", web.Html);
            web.Click("tpgInspectionDetailsPage");
            Assert.Contains("Weather conditions", web.Html);
            web.Click("tpgApplDetailsPage");
            Assert.Contains("Acme Builders", web.Html);
            web.Click("tpgLog");
            Assert.Contains("Inspection created.", web.Html);
        }

        // The to-do list and Open.aspx (numeric argument) open it too; on an expired application Save is
        // disabled (also when paged to from one of the same types) and tabs without rights are hidden.
        [Fact]
        public void R1_OtherEntriesAndRights()
        {
            web.SignIn("JSMITH");
            // Running the to-do grid's cmd0 command with row 8 selected opens inspection 8
            // straight from the home page.
            web.Post("Default.aspx", F("gToDoProjInspectionCheckToDoListApplet$sel", "8"), "gToDoProjInspectionCheckToDoListApplet$cmd0");
            Assert.Equal("8", web.Value("ebInspectionNo"));
            web.Get("Open.aspx?applet=Welririx.CDR.Project.ProjInspectionRecordResultApplet&arg=7");
            Assert.Equal("7", web.Value("ebInspectionNo"));
            // Inspection 7 belongs to an expired application, so both save buttons are disabled
            // and the violations tab is not rendered.
            Assert.True(web.IsDisabled("btnAssignInspection") && web.IsDisabled("btnSaveClose"));
            Assert.False(web.HasInput("tpgCodeViolations"));
            OpenFromSearch(3);
            // Paging back from 3 lands on 7, and the buttons are disabled there too, so the rule
            // is applied on every load and not only on entry.
            web.Click("btPrevious");
            Assert.Equal("7", web.Value("ebInspectionNo"));
            Assert.True(web.IsDisabled("btnAssignInspection") && web.IsDisabled("btnSaveClose"));
        }

        // R2: FAIL: the re-inspection dialog proposes the inspector; OK records the result and creates the
        // re-inspection for the assignee given, leaving the inspection's assignee.
        [Fact]
        public void R2_SaveWithReInspection()
        {
            Restoring(() =>
            {
                OpenFromSearch(3);
                web.Click("btnAssignInspection", F("ebInspectionResult", "FAIL", "ebInspBy", "MJONES"));
                At("ProjReInspection.aspx");
                // The dialog proposes JSMITH even though MJONES was posted as the inspector.
                Assert.Equal("JSMITH", web.Value("EBAssignedTo"));
                web.Click("btnOk", F("EBAssignedTo", "MJONES", "ebScheduledDateTime", "2030-01-07 09:00"));
                At("ProjInspectionRecordResult.aspx");
                // The last term is the boolean RESULTDTTM > '2020', which SQLite renders as 1, so
                // "JSMITH1" means the assignee is JSMITH and a result time was stamped.
                Assert.Equal("FAIL|MJONES|JSMITH|JSMITH1", Insp(3, "RESULT || '|' || INSPECTEDBY || '|' || RESULTBY || '|' || ASSIGNEDTO || (RESULTDTTM > '2020')"));
                // The re-inspection is found as the highest key for application 2 and type 3.
                string re = Q("SELECT MAX(APPROJINSPKEY) FROM PROJINSP WHERE APPROJKEY = 2 AND APPROJINSPTYPEKEY = 3");
                // A single space as the result marks an unrecorded inspection; the posted time is
                // stored with seconds added.
                Assert.Equal("MJONES|2030-01-07 09:00:00| ", Insp(re, "ASSIGNEDTO || '|' || SCHEDDTTM || '|' || RESULT"));
                // The new inspection gets two violations, both with a blank status.
                Assert.Equal("2", Q("SELECT COUNT(*) FROM PROJINSPVIOL WHERE VIOLSTATUS = ' ' AND APPROJINSPKEY = " + re));
            });
        }

        // A code not allowed for the type (the lookup lists the allowed ones) and a non-inspector are flagged;
        // a non-inspector assignee keeps the dialog open; Cancel returns with nothing stored.
        [Fact]
        public void R2_ChecksStopTheSave()
        {
            Restoring(() =>
            {
                OpenFromSearch(8);
                web.Click("btnAssignInspection", F("ebInspectionResult", "PASS"));
                Assert.Equal("Invalid Inspection Result", Texts("validation"));
                // Clearing the field before the zoom lets the lookup list every code allowed for
                // the type.
                web.Click("ebInspectionResult$zoom", F("ebInspectionResult", ""));
                Assert.Equal(new[] { "APPR", "COMPLY", "FAIL" }, web.Keys("gFilterCodes"));
                web.Click("nbFilterCodes$Select", F("gFilterCodes$sel", "FAIL"));
                // Only ebInspBy is posted here; the result field still holds FAIL, picked from the
                // lookup.
                web.Click("btnAssignInspection", F("ebInspBy", "CLERK1"));
                Assert.Equal("Invalid Inspector", Texts("validation"));
                // An empty inspector passes the check, so the re-inspection dialog opens.
                web.Click("btnAssignInspection", F("ebInspectionResult", "FAIL", "ebInspBy", ""));
                web.Click("btnOk", F("EBAssignedTo", "CLERK1"));
                Assert.Contains("The assigned employee is not an inspector", web.TextsOfClass("msgbox"));
                web.Click("btnCancel");
                At("ProjInspectionRecordResult.aspx");
                // The result is still a blank and application 2 still has three inspections, so
                // Cancel stored neither the result nor a re-inspection.
                Assert.Equal(" |3", Insp(8, "RESULT") + "|" + Q("SELECT COUNT(*) FROM PROJINSP WHERE APPROJKEY = 2"));
            });
        }

        // Open violations, no-re-inspection code: the compliance dialog asks for a status (required), Save &
        // Close returns to the search; APPR applies its automatic status at once.
        [Fact]
        public void R2_ComplianceStatusForOpenViolations()
        {
            Restoring(() =>
            {
                OpenFromSearch(3);
                web.Click("btnSaveClose", F("ebInspectionResult", "COMPLY"));
                At("ProjComplianceInfo.aspx");
                web.Click("btnOk", F("EBViolationStatus", ""));
                Assert.Equal("A value is required.", Texts("validation"));
                web.Click("btnOk", F("EBViolationStatus", "V"));
                AtSearch();
                // Only the two open violations take the chosen V; the third keeps C.
                Assert.Equal("COMPLY|V,V,C", Insp(3, "RESULT") + "|" + Viols(3));
                // Resetting the result and the two violations lets the same inspection be recorded
                // again within this Restoring.
                Db.Execute("UPDATE PROJINSP SET RESULT = ' ' WHERE APPROJINSPKEY = 3");
                Db.Execute("UPDATE PROJINSPVIOL SET VIOLSTATUS = ' ' WHERE APPROJINSPVIOLKEY IN (2, 3)");
                OpenFromSearch(3);
                // APPR opens no dialog; its automatic status closes every violation.
                web.Click("btnAssignInspection", F("ebInspectionResult", "APPR"));
                Assert.Contains("The inspection result was recorded.", web.TextsOfClass("msgbox"));
                Assert.Equal("C,C,C", Viols(3));
            });
        }

        // Partial with a code checking partials needs a re-inspection (with open violations and no automatic
        // status: the combined dialog); a date the type's formula refuses is dropped.
        [Fact]
        public void R2_PartialResultsAndScheduleFormula()
        {
            Restoring(() =>
            {
                // With CHECKPARTIAL set on COMPLY, a partial COMPLY result needs a re-inspection.
                Db.Execute("UPDATE PROJINSPRESULT SET CHECKPARTIAL = 1 WHERE RESULT = 'COMPLY'");
                OpenFromSearch(3);
                web.Click("btnAssignInspection", F("ebInspectionResult", "COMPLY", "ckPartial", "on"));
                At("ProjComplianceInfoReInspection.aspx");
                web.Click("btnOk", F("EBAssignedTo", "SUPER1", "ebScheduledDateTime", "2030-01-05 09:00", "EBViolationStatus", "R"));
                Assert.Contains("the re-inspection is not scheduled.", Texts("msgbox"));
                Assert.Equal("COMPLY|1|R,R,C", Insp(3, "RESULT || '|' || ISPARTIAL") + "|" + Viols(3));
                // Keys above 11 pick the inspection created in this test; IFNULL turns its NULL
                // schedule into "", which shows that the refused date was dropped while the
                // assignee was kept.
                Assert.Equal("SUPER1|", Q("SELECT ASSIGNEDTO || '|' || IFNULL(SCHEDDTTM, '') FROM PROJINSP WHERE APPROJKEY = 2 AND APPROJINSPKEY > 11"));
                // This goes back to the search so that inspection 6, which has no open violations,
                // can be tried.
                web.Click("button2");
                web.Click("button1", F("gProjInspections$sel", "6"));
                web.Click("btnAssignInspection", F("ebInspectionResult", "PASS", "ckPartial", "on"));
                // With no open violations, the plain re-inspection dialog opens instead of the
                // combined one.
                At("ProjReInspection.aspx");
            });
        }

        // R3: a picked detail type is stored once and shown; application details: add, edit, delete.
        [Fact]
        public void R3_AddEditDeleteDetails()
        {
            Restoring(() =>
            {
                OpenFromSearch(3);
                web.Click("tpgInspectionDetailsPage");
                // The same type is added twice; the count below shows the second add stored
                // nothing new.
                for (int i = 0; i < 2; i++)
                {
                    web.Click("gridInspectionDetails$add");
                    web.Tick("InspectionDetailTypeGrid", "3");
                    web.Click("PageNavBar$Select");
                }
                Assert.Contains("Nailing schedule", web.Html);
                Assert.Equal("1", Q("SELECT COUNT(*) FROM PROJINSPDTL WHERE APPROJINSPKEY = 3 AND APPROJINSPDTLTYPEKEY = 3"));
                web.Click("tpgApplDetailsPage");
                web.Click("gridApplicationDetails$add");
                web.Tick("ApplicationDetailTypeGrid", "3");
                web.Click("PageNavBar$Select");
                // The new detail's key is assigned by the application, so it is read back before
                // the grid is checked.
                string key = Q("SELECT APPROJDTLKEY FROM APPROJDTL WHERE APPROJKEY = 2 AND APDTLTYPEKEY = 3");
                Assert.Equal(new[] { "2", key }, web.Keys("gridApplicationDetails"));
                // Editing goes through a separate dialog: tick the row, save the value, then close
                // to return.
                web.Click("btnEditApplicationDetails");
                web.Tick("gridDetails", key);
                web.Click("btSaveDetail", F("ebDetailValue", "350000"));
                web.Click("btClose");
                Assert.Contains("350000", web.Html);
                Assert.Equal("350000", Q("SELECT DETAILVALUE FROM APPROJDTL WHERE APPROJDTLKEY = " + key));
                web.Click("gridApplicationDetails$del", F("gridApplicationDetails$sel", key));
                Assert.Equal(new[] { "2" }, web.Keys("gridApplicationDetails"));
                Assert.Equal("0", Q("SELECT COUNT(*) FROM APPROJDTL WHERE APPROJDTLKEY = " + key));
            });
        }

        // A detail whose type grants no delete right stays, with the code's message; a permitted one goes.
        [Fact]
        public void R3_DeleteNeedsTheDetailTypeRight()
        {
            Restoring(() =>
            {
                // Detail 90 uses type 6, for which JSMITH has no delete right, as the message
                // below shows.
                Db.Execute("INSERT INTO PROJINSPDTL (APPROJINSPDTLKEY, APPROJINSPKEY, APPROJINSPDTLTYPEKEY, DETAILVALUE, COMMENTS) VALUES (90, 3, 6, 'Muddy', '')");
                OpenFromSearch(3);
                web.Click("tpgInspectionDetailsPage");
                web.Click("gridInspectionDetails$del", F("gridInspectionDetails$sel", "90"));
                Assert.Equal("User does not have access to delete Site notes inspection details.", Texts("validation"));
                // Deleting detail 2, whose type JSMITH may delete, must raise no error and leave
                // only detail 90.
                web.Click("gridInspectionDetails$del", F("gridInspectionDetails$sel", "2"));
                Assert.Equal("", Texts("errorbox"));
                Assert.Equal(new[] { "90" }, web.Keys("gridInspectionDetails"));
                Assert.Equal("90", Q("SELECT GROUP_CONCAT(APPROJINSPDTLKEY) FROM PROJINSPDTL WHERE APPROJINSPKEY = 3"));
            });
        }

        // R4: Next/Previous (the violations follow), application viewer, Cancel and Close without saving.
        [Fact]
        public void R4_PageViewApplicationCancelClose()
        {
            OpenFromSearch(3);
            web.Click("tpgCodeViolations");
            // The violations tab stays selected while paging, so Next shows inspection 6's empty
            // violation list.
            web.Click("btNext");
            Assert.Equal("6", web.Value("ebInspectionNo"));
            Assert.Contains("no open code violations", web.Html);
            web.Click("btPrevious");
            Assert.Equal("3", web.Value("ebInspectionNo"));
            Assert.Equal(new[] { "2", "3", "4" }, web.Keys("gInspCodeViols"));
            // On this page, button1 opens the application viewer, and its Close returns to
            // inspection 3.
            web.Click("button1");
            At("ProjApplicationViewer.aspx");
            Assert.Equal("BP-2024-0001", web.Value("ebApplicationNumber"));
            web.Click("btClose");
            Assert.Equal("3", web.Value("ebInspectionNo"));
            // PASS is posted with Cancel, and the final query shows that it was not stored.
            web.Click("btnCancel", F("ebInspectionResult", "PASS"));
            AtSearch();
            web.Click("button1", F("gProjInspections$sel", "8"));
            // On this page, button2 leaves without saving and returns to the search.
            web.Click("button2");
            AtSearch();
            Assert.Equal(" ", Q("SELECT RESULT FROM PROJINSP WHERE APPROJINSPKEY = 3"));
        }
    }
}
