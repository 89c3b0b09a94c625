using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Welririx.Core.Data;
using Xunit;
using static Welririx.CDR.Project.Tests.WebApp;

namespace Welririx.CDR.Project.Tests
{
    // Jobs of CreateProjInspectionApplet (issue 3), through the pages from the home page.
    [Collection("web")]
    public class CreateJobTests : IDisposable
    {
        readonly WebApp web;
        readonly TableSnapshot tables;

        // Each test starts from the tables as they are and puts them back for the other tests.
        public CreateJobTests(WebApp web)
        {
            this.web = web;
            tables = new TableSnapshot("PROJINSP APPROJ PROJINSPLOG");
        }

        public void Dispose() { tables.Dispose(); }

        // Signs in and opens the create form as the home page's "Create Inspection" form does.
        void Open(string employee, string appNo)
        {
            web.SignIn(employee);
            web.Get("Open.aspx?applet=Welririx.CDR.Project.CreateProjInspectionApplet&arg=" + appNo);
            Assert.EndsWith("/CreateProjInspection.aspx", web.Url.AbsolutePath);
        }

        static int LastInsp() { return Convert.ToInt32(Db.Scalar("SELECT MAX(APPROJINSPKEY) FROM PROJINSP")); }

        // C1: blank, the number field is empty and open; for an application, its number is filled in and locked.
        [Fact]
        public void C1_OpenCreateForm()
        {
            Open("JSMITH", "");
            Assert.Equal("", web.Value("ebApplicationNumber"));
            Assert.False(web.IsDisabled("ebApplicationNumber"));
            Open("JSMITH", "BP-2024-0002");
            Assert.Equal("BP-2024-0002", web.Value("ebApplicationNumber"));
            Assert.True(web.IsDisabled("ebApplicationNumber"));
        }

        // C2: a saved inspection is stored on its application; home, then the status screen with its number.
        [Fact]
        public void C2_SaveNewInspection()
        {
            Open("JSMITH", "BP-2024-0001");
            web.Click("btnSave", F("ebInspectionType", "FRAME", "ebLocation", "Attic", "ebScheduledDateTime", "2030-06-03 09:00"));
            Assert.EndsWith("/ProjectApplicationStatus.aspx", web.Url.AbsolutePath);
            int key = LastInsp();
            Assert.Contains("Successfully created Inspection #" + key + "<", web.Html);
            Assert.Equal("2|3|Attic|2030-06-03 09:00:00|1", Q("SELECT APPROJKEY||'|'||APPROJINSPTYPEKEY||'|'||LOC||'|'||SCHEDDTTM||'|'||ISSCHEDULED FROM PROJINSP WHERE APPROJINSPKEY = @k", "@k", key));
        }

        // Validate: each rule break shows its message at its control and saves nothing.
        [Fact]
        public void C2_ValidationMessagesStopTheSave()
        {
            var cases = new[]
            {
                new[] { "JSMITH", "FRAME", "ebAssignedTo", "CLERK1", "ebAssignedTo", "The assigned employee is not an inspector." },
                new[] { "CLERK1", "FRAME", "ebLocation", "", "ebInspectionType", "You do not have the right to create inspections" },
                new[] { "JSMITH", "FIRE", "ebLocation", "", "ebInspectionType", "No access rights are defined for creating" },
                new[] { "RBROWN", "FRAME", "ebInspectionResult", "PASS", "ebInspectionResult", "You do not have the right to record" },
                new[] { "JSMITH", "FRAME", "ebInspectionResult", "CANC", "ebInspectionResult", "The result code is not valid for this inspection type." },
            };
            foreach (var c in cases)
            {
                int before = LastInsp();
                Open(c[0], "BP-2024-0001");
                web.Click("btnSave", F("ebInspectionType", c[1], c[2], c[3]));
                Assert.EndsWith("/CreateProjInspection.aspx", web.Url.AbsolutePath);
                Assert.StartsWith(c[5], web.Msg(c[4]));
                Assert.Equal(before, LastInsp());
            }
            // One type starting with the typed code fills in its description.
            Assert.Equal("Framing inspection", web.Value("ebInspectionDescription"));
        }

        // Type code: several types starting with it open the picker; an unknown code or an expired type picked
        // in the picker is refused.
        [Fact]
        public void C2_InspectionTypeChecks()
        {
            int before = LastInsp();
            Open("JSMITH", "BP-2024-0001");
            web.Click("btnSave", F("ebInspectionType", "FI"));
            Assert.EndsWith("/AppletHost.aspx", web.Url.AbsolutePath);
            Assert.True(web.HasInput("gdSearch$sel"));
            Open("JSMITH", "BP-2024-0001");
            web.Click("btnSave", F("ebInspectionType", "NOSUCH"));
            Assert.Contains("The inspection type NOSUCH does not exist", string.Join(" ", web.TextsOfClass("errorbox")));
            web.Click("ebInspectionType$zoom", F("ebInspectionType", ""));
            web.Click("view$RG$search", F("view$ckEffectiveOnly", null));
            web.Click("view$RG$select", F("view$gdSearch$sel", "6"));   // INSUL, expired
            web.Click("btnSave");
            Assert.Equal("The inspection type is not valid for this application.", web.Msg("ebInspectionType"));
            Assert.Equal(before, LastInsp());
        }

        // The type's schedule condition (FRAME: weekdays only) refuses a Saturday; negative hours are shown
        // on the form and nothing is saved.
        [Fact]
        public void C2_ScheduleConditionAndNegativeHours()
        {
            int before = LastInsp();
            Open("JSMITH", "BP-2024-0001");
            web.Click("btnSave", F("ebInspectionType", "FRAME", "ebScheduledDateTime", "2030-06-01 09:00"));
            Assert.Contains("does not meet the schedule condition", string.Join(" ", web.TextsOfClass("errorbox")));
            Assert.Equal(before, LastInsp());
            web.Click("btnSave", F("ebScheduledDateTime", "", "ebInspHrs", "-2"));
            Assert.Equal("The inspection hours cannot be negative.", web.Msg("ebInspHrs"));
            Assert.Equal(before, LastInsp());
        }

        // A result moves the application to its next milestone only when every inspection of the milestone
        // has a result.
        [Fact]
        public void C2_ResultMovesApplicationToNextState()
        {
            Open("JSMITH", "BP-2024-0001");
            web.Click("btnSave", F("ebInspectionType", "FRAME", "ebInspectionResult", "PASS"));
            Assert.Equal("PASS|JSMITH", Q("SELECT RESULT||'|'||RESULTBY FROM PROJINSP WHERE APPROJINSPKEY = @k", "@k", LastInsp()));
            Assert.Equal("3|ISSUED", Q("SELECT PROCESSSTATEKEY||'|'||PROJAPPLICATIONSTATUS FROM APPROJ WHERE APPROJKEY = 2"));
            Open("JSMITH", "BP-2024-0004");
            web.Click("btnSave", F("ebInspectionType", "FINAL", "ebInspectionResult", "APPR"));
            Assert.Equal("FINAL", web.Value("ebStatus"));
            Assert.Equal("5|FINAL", Q("SELECT PROCESSSTATEKEY||'|'||PROJAPPLICATIONSTATUS FROM APPROJ WHERE APNO = 'BP-2024-0004'"));
        }

        // C3: a result that asks for a re-inspection opens the dialog; OK records the result and schedules the
        // re-inspection.
        [Fact]
        public void C3_ReInspectionIsScheduled()
        {
            Open("JSMITH", "BP-2024-0001");
            web.Click("btnSave", F("ebInspectionType", "FRAME", "ebInspectionResult", "FAIL"));
            Assert.EndsWith("/ProjReInspection.aspx", web.Url.AbsolutePath);
            web.Click("btnOk", F("EBAssignedTo", "MJONES", "ebScheduledDateTime", "2030-06-04 10:00"));
            Assert.EndsWith("/ProjectApplicationStatus.aspx", web.Url.AbsolutePath);
            int re = LastInsp();
            Assert.Equal("FAIL|JSMITH", Q("SELECT RESULT||'|'||RESULTBY FROM PROJINSP WHERE APPROJINSPKEY = @k", "@k", re - 1));
            Assert.Equal("2|3| |2030-06-04 10:00:00|MJONES|1", Q("SELECT APPROJKEY||'|'||APPROJINSPTYPEKEY||'|'||RESULT||'|'||SCHEDDTTM||'|'||ASSIGNEDTO||'|'||ISASSIGNED FROM PROJINSP WHERE APPROJINSPKEY = @k", "@k", re));
        }

        // The dialog refuses an assignee who is not an inspector; Cancel saves nothing; a partial result where
        // the code checks for partial opens it too, and the schedule formula (weekdays) clears a Saturday.
        [Fact]
        public void C3_ReInspectionDialogRules()
        {
            int before = LastInsp();
            Open("JSMITH", "BP-2024-0001");
            web.Click("btnSave", F("ebInspectionType", "FRAME", "ebInspectionResult", "CORR"));
            web.Click("btnOk", F("EBAssignedTo", "CLERK1"));
            Assert.EndsWith("/ProjReInspection.aspx", web.Url.AbsolutePath);
            Assert.Contains("The assigned employee is not an inspector.", web.TextsOfClass("msgbox"));
            web.Click("btnCancel");
            Assert.EndsWith("/CreateProjInspection.aspx", web.Url.AbsolutePath);
            Assert.Equal(before, LastInsp());

            Open("JSMITH", "BP-2024-0001");
            web.Click("btnSave", F("ebInspectionType", "FRAME", "ebInspectionResult", "PASS", "ckPartial", "on"));
            Assert.EndsWith("/ProjReInspection.aspx", web.Url.AbsolutePath);
            web.Click("btnOk", F("ebScheduledDateTime", "2030-06-01 10:00"));
            Assert.Contains(web.TextsOfClass("msgbox"), t => t.StartsWith("The scheduled date does not meet the schedule condition"));
            Assert.Equal("PASS|1", Q("SELECT RESULT||'|'||ISPARTIAL FROM PROJINSP WHERE APPROJINSPKEY = @k", "@k", before + 1));
            Assert.Equal(" |0|", Q("SELECT RESULT||'|'||ISSCHEDULED||'|'||IFNULL(SCHEDDTTM,'') FROM PROJINSP WHERE APPROJINSPKEY = @k", "@k", before + 2));
        }

        // C4: each lookup fills the field it was opened from (the result codes are the type's filter codes in effect);
        // Cancel closes the form.
        [Fact]
        public void C4_LookupsFillTheirFields()
        {
            Open("JSMITH", "");
            web.Click("ebApplicationNumber$zoom");
            web.Click("view$RG$select", F("view$gdSearch$sel", "BP-2024-0002"));
            Assert.Equal("BP-2024-0002", web.Value("ebApplicationNumber"));
            web.Click("ebInspectionType$zoom");
            web.Click("view$RG$select", F("view$gdSearch$sel", "3"));   // FRAME
            Assert.Equal("FRAME", web.Value("ebInspectionType"));
            Assert.Equal("Framing inspection", web.Value("ebInspectionDescription"));
            web.Click("ebInspectionResult$zoom");
            var codes = new List<string>();
            foreach (Match m in Regex.Matches(web.Html, "name=\"gFilterCodes\\$sel\" value=\"([^\"]*)\"")) codes.Add(m.Groups[1].Value);
            Assert.Equal(new[] { "APPR", "COMPLY", "CORR", "FAIL", "PART", "PASS" }, codes);   // not OLD (expired)
            web.Click("nbFilterCodes$Select", F("gFilterCodes$sel", "APPR"));
            Assert.Equal("APPR", web.Value("ebInspectionResult"));
            web.Click("ebSameTripInspNo$zoom");
            web.Click("view$RG$select", F("view$gdSearch$sel", "3"));
            Assert.Equal("3", web.Value("ebSameTripInspNo"));
            web.Click("btnCancel");
            Assert.EndsWith("/Default.aspx", web.Url.AbsolutePath);
        }

        // The re-inspection dialog has no Location field: the re-inspection takes the inspection's own.
        [Fact]
        public void C3_ReInspectionDialogHasNoLocation()
        {
            Open("JSMITH", "BP-2024-0002");
            web.Click("btnSave", F("ebInspectionType", "FOOTING", "ebInspectionResult", "FAIL"));
            Assert.EndsWith("/ProjReInspection.aspx", web.Url.AbsolutePath);
            Assert.False(web.HasInput("ebLocation"));
        }

        // Negative hours stop the save after the re-inspection dialog too, with nothing stored; the next save is
        // checked again (a non-inspector is refused) and stores the inspection and its re-inspection once.
        [Fact]
        public void C2_NegativeHoursAfterReInspectionDialogStoreNothing()
        {
            int before = LastInsp();
            Open("JSMITH", "BP-2024-0001");
            web.Click("btnSave", F("ebInspectionType", "FRAME", "ebInspectionResult", "FAIL", "ebInspHrs", "-1.5"));
            web.Click("btnOk", F("EBAssignedTo", "JSMITH"));
            Assert.Equal("The inspection hours cannot be negative.", web.Msg("ebInspHrs"));
            Assert.Equal(before, LastInsp());
            web.Click("btnSave", F("ebInspHrs", "1.5", "ebAssignedTo", "CLERK1"));
            Assert.Equal("The assigned employee is not an inspector.", web.Msg("ebAssignedTo"));
            Assert.Equal(before, LastInsp());
            web.Click("btnSave", F("ebAssignedTo", "JSMITH"));
            web.Click("btnOk", F("EBAssignedTo", "JSMITH"));
            Assert.EndsWith("/ProjectApplicationStatus.aspx", web.Url.AbsolutePath);
            Assert.Equal("FAIL/1.5, /0.0", Q("SELECT GROUP_CONCAT(RESULT||'/'||INSPHOURS) FROM PROJINSP WHERE APPROJINSPKEY > @k", "@k", before));
        }

        // The type code typed after a refused save is the one stored (FOOTING, key 2), not the one loaded before.
        [Fact]
        public void C2_TypedTypeCodeIsStored()
        {
            Open("JSMITH", "BP-2024-0001");
            web.Click("btnSave", F("ebInspectionType", "FRAME", "ebAssignedTo", "CLERK1"));
            Assert.Equal("The assigned employee is not an inspector.", web.Msg("ebAssignedTo"));
            web.Click("btnSave", F("ebInspectionType", "FOOTING", "ebAssignedTo", "JSMITH"));
            Assert.EndsWith("/ProjectApplicationStatus.aspx", web.Url.AbsolutePath);
            Assert.Equal("2", Q("SELECT APPROJINSPTYPEKEY FROM PROJINSP WHERE APPROJINSPKEY = @k", "@k", LastInsp()));
        }
    }
}
