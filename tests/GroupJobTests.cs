using System;
using Welririx.Core.Data;
using Xunit;
using static Welririx.CDR.Project.Tests.WebApp;

namespace Welririx.CDR.Project.Tests
{
    // Record one result for several inspections and their code violations (issue 6), from the home page.
    [Collection("web")]
    public class GroupJobTests
    {
        readonly WebApp web;

        public GroupJobTests(WebApp web) { this.web = web; }

        // Runs body and puts back the tables a recorded result changes, for the other tests.
        static void Restoring(Action body) => WebApp.Restoring("PROJINSP APPROJ PROJINSPLOG PROJINSPVIOL", body);

        // Home page, record-results search (for another inspector's list when given), Record Results on the rows.
        void OpenGroup(string employee, string inspector, params string[] keys)
        {
            web.SignInAndFollow(employee, "lnkRecord");
            if (inspector != null) web.Click("RG$search", F("ebInspector", inspector));
            web.Click("button1", F("gProjInspections$sel", string.Join("\n", keys)));
            Assert.EndsWith("/ProjInspectionRecordResultGroup.aspx", web.Url.AbsolutePath);
        }

        // G1: the open violations of the group's inspections fill the swapped panel (not 4: complied);
        // without any, the panel says so. An inspection gone meanwhile keeps the group closed.
        [Fact]
        public void G1_OpenGroupWithItsOpenViolations()
        {
            OpenGroup("JSMITH", null, "3", "6");
            Assert.Equal(new[] { "3", "6" }, web.Keys("gInspections"));
            Assert.Equal(new[] { "2", "3" }, web.Keys("gInspCodeViols"));
            Assert.Contains("Fireblocking missing", web.Html);
            OpenGroup("JSMITH", null, "6", "8");
            Assert.Empty(web.Keys("gInspCodeViols"));
            Assert.Contains("The selected inspections have no open code violations.", web.Html);
            web.SignInAndFollow("JSMITH", "lnkRecord");
            Restoring(() =>
            {
                Db.Execute("DELETE FROM PROJINSP WHERE APPROJINSPKEY = 6");
                web.Click("button1", F("gProjInspections$sel", "3\n6"));
                Assert.Contains("Could not load Inspection: 6", web.TextsOfClass("msgbox"));
                Assert.DoesNotContain("RecordResultGroup", web.Url.AbsolutePath);
            });
        }

        // G2: a re-inspection result asks for the re-inspection (an assignee who is no inspector is refused), then
        // records on every inspection, each gets its re-inspection (3's open violations go along) and the search
        // is shown again.
        [Fact]
        public void G2_SaveOneResultWithReInspection()
        {
            Restoring(() =>
            {
                OpenGroup("JSMITH", null, "3", "6");
                web.Click("nbSave", F("ebInspResult", "FAIL", "ebInspResultDate", "2025-06-05 12:00"));
                Assert.EndsWith("/ProjReInspection.aspx", web.Url.AbsolutePath);
                web.Click("btnOk", F("ebScheduledDateTime", "2025-06-12 09:00", "EBAssignedTo", "CLERK1"));
                Assert.Equal("The employee is not an inspector.", web.Msg("EBAssignedTo"));
                web.Click("btnOk", F("EBAssignedTo", "MJONES"));
                Assert.EndsWith("/AppletHost.aspx", web.Url.AbsolutePath);
                Assert.DoesNotContain("6", web.Keys("gProjInspections"));
                Assert.Equal("FAIL|FAIL", Q("SELECT GROUP_CONCAT(RESULT, '|') FROM PROJINSP WHERE APPROJINSPKEY IN (3, 6)"));
                Assert.Equal("2:MJONES:2,4:MJONES:0", Q("SELECT GROUP_CONCAT(i.APPROJKEY || ':' || i.ASSIGNEDTO || ':' || (SELECT COUNT(*) FROM PROJINSPVIOL v WHERE v.APPROJINSPKEY = i.APPROJINSPKEY), ',') FROM PROJINSP i WHERE i.APPROJINSPKEY > 11 AND i.SCHEDDTTM = '2025-06-12 09:00:00'"));
            });
        }

        // G3: Add opens the code-violation form (the code is required); saved, the violation is listed under the
        // new ones; Edit hands a copy to the form and Save brings the change back, Close leaves it; the group's
        // save records it on every inspection.
        [Fact]
        public void G3_AddAndEditCodeViolation()
        {
            Restoring(() =>
            {
                OpenGroup("JSMITH", null, "3", "6");
                web.Click("btnAddViolation");
                Assert.EndsWith("/ProjInspCodeViolation.aspx", web.Url.AbsolutePath);
                web.Click("btnSave", F("ebLocation", "Bedroom 2"));
                Assert.Equal("A value is required.", web.Msg("ebCodeViolation"));
                web.Click("btnSave", F("ebCodeViolation", "IRC-R314"));
                Assert.EndsWith("/ProjInspectionRecordResultGroup.aspx", web.Url.AbsolutePath);
                Assert.Equal(new[] { "2" }, web.Keys("gNewCodeViols"));
                web.Click("gNewCodeViols$edit");
                Assert.Equal("Bedroom 2", web.Value("ebLocation"));
                web.Click("btnSave", F("ebLocation", "Bedroom 3"));
                Assert.Contains("<td>Bedroom 3</td>", web.Html);
                web.Click("gNewCodeViols$edit");
                web.Click("btnClose", F("ebLocation", "Attic"));
                Assert.EndsWith("/ProjInspectionRecordResultGroup.aspx", web.Url.AbsolutePath);
                Assert.Empty(web.TextsOfClass("errorbox"));
                Assert.Contains("<td>Bedroom 3</td>", web.Html);
                web.Click("nbSave", F("ebInspResult", "PASS"));
                Assert.Equal("3,6", Q("SELECT GROUP_CONCAT(APPROJINSPKEY) FROM PROJINSPVIOL WHERE LOC = 'Bedroom 3' AND VIOLCODE = 'IRC-R314'"));
            });
        }

        // G4: Update Status needs a selected violation; the status form refuses an unknown status; OK gives the
        // selected violations the status, date and appended comment, and they leave the open list.
        [Fact]
        public void G4_UpdateStatusOfSelectedViolations()
        {
            Restoring(() =>
            {
                OpenGroup("JSMITH", null, "3", "6");
                web.Click("btnUpdateStatus");
                Assert.Equal("Select a row in the grid first.", web.Msg("gInspCodeViols"));
                web.Click("btnUpdateStatus", F("gInspCodeViols$sel", "2\n3"));
                Assert.EndsWith("/ProjUpdateCodeViolationStatus.aspx", web.Url.AbsolutePath);
                web.Click("btOK", F("ebStatus", "Q"));
                Assert.Equal("Unknown violation status Q.", web.Msg("ebStatus"));
                web.Click("btOK", F("ebStatus", "C", "ebStatusDate", "2025-06-06 10:00", "hcComments", "Fixed."));
                Assert.EndsWith("/ProjInspectionRecordResultGroup.aspx", web.Url.AbsolutePath);
                Assert.Empty(web.Keys("gInspCodeViols"));
                Assert.Equal("C|2025-06-06 10:00:00|Nail spacing too wide.<br><br>Fixed.", Q("SELECT VIOLSTATUS || '|' || STATUSDTTM || '|' || COMMENTS FROM PROJINSPVIOL WHERE APPROJINSPVIOLKEY = 3"));
                Assert.Equal("C", Q("SELECT VIOLSTATUS FROM PROJINSPVIOL WHERE APPROJINSPVIOLKEY = 2"));
            });
        }

        // Save records only where the code is valid for the type and the user has the rights, and names the others;
        // Save is disabled when no inspection may be recorded.
        [Fact]
        public void SaveSkipsInspectionsWithoutRightsOrValidCode()
        {
            Restoring(() =>
            {
                OpenGroup("JSMITH", null, "7", "10");
                Assert.True(web.IsDisabled("nbSave"));
                OpenGroup("JSMITH", null, "3", "7");
                web.Click("nbSave", F("ebInspResult", "PASS"));
                Assert.Contains("You do not have the right to record results for these inspections: 7", web.TextsOfClass("msgbox"));
                OpenGroup("JSMITH", null, "6", "8");
                web.Click("nbSave", F("ebInspResult", "PASS"));
                Assert.Contains("The result code PASS is not valid for these inspections, so they were not recorded:  8", web.TextsOfClass("msgbox"));
                Assert.Equal("2:PASS,3:PASS,6:PASS,9:FAIL", Q("SELECT GROUP_CONCAT(APPROJINSPKEY || ':' || RESULT) FROM PROJINSP WHERE RESULT <> ' '"));
            });
        }

        // Checks that keep the screen open: a blank code, an inspector who is not one; a partial result asks for
        // the re-inspection and a result to comply with open violations asks for their status (required), each
        // form's Cancel goes back; nothing is recorded.
        [Fact]
        public void SaveChecksAndDialogsKeepTheScreenOpen()
        {
            OpenGroup("JSMITH", null, "3", "6");
            web.Click("nbSave");
            Assert.Equal("A value is required.", web.Msg("ebInspResult"));
            web.Click("nbSave", F("ebInspResult", "PASS", "ebInspBy", "CLERK1"));
            Assert.Equal("The employee is not an inspector.", web.Msg("ebInspBy"));
            web.Click("nbSave", F("ebInspBy", "JSMITH", "ckPartial", "on"));
            Assert.EndsWith("/ProjReInspection.aspx", web.Url.AbsolutePath);
            web.Click("btnCancel");
            web.Click("nbSave", F("ebInspResult", "COMPLY", "ckPartial", null));
            Assert.EndsWith("/ProjComplianceInfo.aspx", web.Url.AbsolutePath);
            web.Click("btnOk");
            Assert.Equal("A value is required.", web.Msg("EBViolationStatus"));
            web.Click("btnCancel");
            Assert.EndsWith("/ProjInspectionRecordResultGroup.aspx", web.Url.AbsolutePath);
            Assert.Equal("", Q("SELECT GROUP_CONCAT(APPROJINSPKEY) FROM PROJINSP WHERE RESULT <> ' ' AND APPROJINSPKEY IN (3, 6)"));
        }

        // The compliance status given (or the code's automatic one) closes the open violations; a re-inspection
        // date the type's schedule rule refuses is named, but the results are recorded.
        [Fact]
        public void ComplianceStatusAndScheduleRule()
        {
            Restoring(() =>
            {
                OpenGroup("JSMITH", null, "3", "8");
                web.Click("nbSave", F("ebInspResult", "COMPLY"));
                web.Click("btnOk", F("EBViolationStatus", "V", "EBStatusDateTime", "2025-06-06 10:00"));
                Assert.Equal("COMPLY,COMPLY", Q("SELECT GROUP_CONCAT(RESULT) FROM PROJINSP WHERE APPROJINSPKEY IN (3, 8)"));
                Assert.Equal("2:V,3:V,4:C", Q("SELECT GROUP_CONCAT(APPROJINSPVIOLKEY || ':' || VIOLSTATUS) FROM PROJINSPVIOL WHERE APPROJINSPKEY = 3"));
            });
            Restoring(() =>
            {
                OpenGroup("JSMITH", null, "3", "8");
                web.Click("nbSave", F("ebInspResult", "APPR"));
                Assert.Equal("2:C,3:C,4:C", Q("SELECT GROUP_CONCAT(APPROJINSPVIOLKEY || ':' || VIOLSTATUS) FROM PROJINSPVIOL WHERE APPROJINSPKEY = 3"));
                OpenGroup("JSMITH", null, "6", "10");
                web.Click("nbSave", F("ebInspResult", "FAIL"));
                web.Click("btnOk", F("ebScheduledDateTime", "2025-06-14 09:00"));
                Assert.Contains("These re-inspections could not be scheduled on the date given:  6 .", web.TextsOfClass("msgbox"));
                Assert.Equal("FAIL", Q("SELECT RESULT FROM PROJINSP WHERE APPROJINSPKEY = 6"));
            });
        }
    }
}
