/*
 * Models one inspection of a project application as a table-mapped business object whose related
 * records are reached through base-class references and child collections for violations, details,
 * attachments and log rows. Recording a result runs in a chain. The five-argument overload first
 * copies data entered on a group source, then hands off to the two-argument overload. That
 * overload checks the result code, fills missing stamps, saves the inspection and then its
 * violations, and sets a status on the open violations. It then creates a re-inspection that
 * carries those violations along, writes a log row and moves the application to its next state.
 * Scheduling is checked by running the handler configured on the inspection type.
 */
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
    public interface IInspection : IProjectComponent
    {
        int InspectionKey { get; set; }
        int InspectionTypeNumber { get; set; }
        IProjectApplication ProjectApplication { get; set; }
        IInspectionType InspectionType { get; set; }
        IInspectionResult InspectionResult { get; set; }
        DateTime ScheduledDateTime { get; set; }
        string Location { get; set; }
        bool IsScheduled { get; set; }
        bool IsAssigned { get; set; }
        bool IsPartial { get; set; }
        IEmployee AssignedTo { get; set; }
        IEmployee ScheduledBy { get; set; }
        IEmployee InspectedBy { get; set; }
        IEmployee ResultBy { get; set; }
        IEmployee CallBy { get; set; }
        DateTime CallDateTime { get; set; }
        DateTime StartDateTime { get; set; }
        DateTime CompletedDateTime { get; set; }
        DateTime ResultDateTime { get; set; }
        double InspectionHours { get; set; }
        double OdometerStart { get; set; }
        double OdometerStop { get; set; }
        int SameTripInspection { get; set; }
        string Comments { get; set; }
        string InspectionStatus { get; set; }
        string TimePreference { get; set; }
        IInspectionCodeViolationCollection InspectionCodeViolations { get; }
        IInspectionDetailCollection InspectionDetails { get; }
        IInspectionAttachmentCollection InspectionAttachments { get; }
        IInspectionLogCollection Log { get; }

        bool ProcessCollectionsRecursively { get; set; }
        object GetOriginalDataValue(string propertyName);
        Result Update();

        Result CheckScheduleCondition();
        int GetOpenCodeViolationCount();
        /// <summary>
        /// The three overloads chain: the parameterless one passes nulls to the two-argument one,
        /// and the five-argument one ends by calling the two-argument one.
        /// </summary>
        Result RecordInspectionResult();
        Result RecordInspectionResult(IInspection reInspection, IInspectionCodeViolation complianceInfo);
        Result RecordInspectionResult(IInspection resultSource, IInspectionCodeViolation complianceInfo, IInspection reInspection, bool useDefault, bool closeStatus);
    }

    // An inspection of a project application (PROJINSP; RESULT ' ' = no result yet).
    [Table("PROJINSP")]
    public class Inspection : BusinessObject, IInspection
    {
        /// <summary>
        /// Primary key; SaveViolations copies it into every child violation, and CreateReInspection
        /// uses the new inspection's key to attach copied violations.
        /// </summary>
        [Column("APPROJINSPKEY", Key = true)]
        public int InspectionKey { get; set; }

        [Column("TYPENO")]
        public int InspectionTypeNumber { get; set; }

        [Reference("APPROJKEY")]
        public IProjectApplication ProjectApplication { get { return GetRef<IProjectApplication>(); } set { SetRef(value); } }

        [Reference("APPROJINSPTYPEKEY")]
        public IInspectionType InspectionType { get { return GetRef<IInspectionType>(); } set { SetRef(value); } }

        /// <summary>
        /// RecordInspectionResult records the code set on this reference. ResultAction,
        /// CheckForPartial and the automatic status are read from the definition loaded for that
        /// code.
        /// </summary>
        [Reference("RESULT")]
        public IInspectionResult InspectionResult { get { return GetRef<IInspectionResult>(); } set { SetRef(value); } }

        /// <summary>
        /// NullDefault.DateTimeDefault marks an unset date here and in every other DateTime field;
        /// Save derives IsScheduled from this one.
        /// </summary>
        [Column("SCHEDDTTM")]
        public DateTime ScheduledDateTime { get; set; }

        [Column("LOC")]
        public string Location { get; set; } = "";

        /// <summary>
        /// Recomputed on every Save and in PrepareForSave, so a value assigned directly does not
        /// survive a save.
        /// </summary>
        [Column("ISSCHEDULED")]
        public bool IsScheduled { get; set; }

        [Column("ISASSIGNED")]
        public bool IsAssigned { get; set; }

        /// <summary>
        /// When the result code has CheckForPartial set, a true value here forces a re-inspection;
        /// group recording can switch it on but never off.
        /// </summary>
        [Column("ISPARTIAL")]
        public bool IsPartial { get; set; }

        [Reference("ASSIGNEDTO")]
        public IEmployee AssignedTo { get { return GetRef<IEmployee>(); } set { SetRef(value); } }

        [Reference("SCHEDULEDBY")]
        public IEmployee ScheduledBy { get { return GetRef<IEmployee>(); } set { SetRef(value); } }

        [Reference("INSPECTEDBY")]
        public IEmployee InspectedBy { get { return GetRef<IEmployee>(); } set { SetRef(value); } }

        [Reference("RESULTBY")]
        public IEmployee ResultBy { get { return GetRef<IEmployee>(); } set { SetRef(value); } }

        [Reference("CALLBY")]
        public IEmployee CallBy { get { return GetRef<IEmployee>(); } set { SetRef(value); } }

        [Column("CALLDTTM")]
        public DateTime CallDateTime { get; set; }

        [Column("STARTDTTM")]
        public DateTime StartDateTime { get; set; }

        [Column("COMPLETEDDTTM")]
        public DateTime CompletedDateTime { get; set; }

        [Column("RESULTDTTM")]
        public DateTime ResultDateTime { get; set; }

        [Column("INSPHOURS")]
        public double InspectionHours { get; set; }

        [Column("ODOMSTART")]
        public double OdometerStart { get; set; }

        [Column("ODOMSTOP")]
        public double OdometerStop { get; set; }

        [Column("SAMETRIPINSPKEY")]
        public int SameTripInspection { get; set; }

        [Column("COMMENTS")]
        public string Comments { get; set; } = "";

        [Column("INSPSTATUS")]
        public string InspectionStatus { get; set; } = "";

        [Column("TIMEPREF")]
        public string TimePreference { get; set; } = "";

        /// <summary>
        /// Child rows are matched on APPROJINSPKEY; SaveViolations writes this inspection's key
        /// into each one before saving it.
        /// </summary>
        [Children(typeof(InspectionCodeViolationCollection), "APPROJINSPKEY")]
        public IInspectionCodeViolationCollection InspectionCodeViolations { get { return GetChildren<IInspectionCodeViolationCollection>(); } }

        [Children(typeof(InspectionDetailCollection), "APPROJINSPKEY")]
        public IInspectionDetailCollection InspectionDetails { get { return GetChildren<IInspectionDetailCollection>(); } }

        [Children(typeof(InspectionAttachmentCollection), "APPROJINSPKEY")]
        public IInspectionAttachmentCollection InspectionAttachments { get { return GetChildren<IInspectionAttachmentCollection>(); } }

        [Children(typeof(InspectionLogCollection), "APPROJINSPKEY")]
        public IInspectionLogCollection Log { get { return GetChildren<IInspectionLogCollection>(); } }

        // The type's schedule condition (an event handler called with the application and this
        // inspection) must not answer false for the scheduled date.
        public Result CheckScheduleCondition()
        {
            // An unset date passes without running any handler.
            if (ScheduledDateTime == NullDefault.DateTimeDefault)
                return Result.Success;
            int handler = InspectionType.ScheduleConditionFormula.HandlerKey;
            // A handler key of 1 or less runs nothing and passes.
            if (handler <= 1)
                return Result.Success;
            object answer;
            Result result = ServerApplication.InvokeSpecificEvent(handler, UserInfo, out answer, ProjectApplication, this);
            // Only an explicit false answer fails. A null or non-bool answer passes, and a failed
            // invoke is returned unchanged.
            if (result.IsSuccess && answer is bool && !(bool)answer)
                return new Result(this, InspectionErrors.ScheduleConditionFailed, ResultSeverity.Error,
                    ServerApplication.Strings.Get("NotSchedule"));
            return result;
        }

        // Violations of this inspection whose status is blank (open).
        public int GetOpenCodeViolationCount()
        {
            // RecordInspectionResult uses this count only as a gate: a count of zero skips
            // applying any violation status.
            int count = 0;
            foreach (IInspectionCodeViolation v in InspectionCodeViolations)
            {
                if (v.IsOpen)
                    count++;
            }
            return count;
        }

        public Result RecordInspectionResult()
        {
            // With no template and no compliance info, no re-inspection is ever created, and only
            // the result code's automatic status can be applied.
            return RecordInspectionResult(null, null);
        }

        // Records the result code set on InspectionResult: stamps who/when, saves the inspection and its
        // violations, applies the compliance status given (or, when the code needs no re-inspection, the
        // code's automatic one) to the open violations, creates the re-inspection (from the given
        // template) when the code asks for one or a partial inspection needs one, logs it and lets the
        // application move to its next milestone.
        public Result RecordInspectionResult(IInspection reInspection, IInspectionCodeViolation complianceInfo)
        {
            // A null code counts as blank and fails here, before anything is loaded or saved.
            string code = (InspectionResult.Code ?? "").Trim();
            if (code.Length == 0)
                return new Result(this, InspectionErrors.NoResultCode, ResultSeverity.Error, "No result code was given.");
            // Reloads the definition for this code so the ResultAction, CheckForPartial and
            // automatic status read below belong to it; a missing code fails before any save.
            Result result = InspectionResult.LoadByKey();
            if (result.HasFailed || result.IsNoDataFound)
                return new Result(this, InspectionErrors.InvalidResultCode, ResultSeverity.Error, "The result code " + code + " does not exist.");

            // Stamps only fill blanks, so values entered by the caller or copied by group
            // recording are kept. For example, a result time of 14:30 with no completion time
            // gives a completion time of 14:30.
            if (ResultDateTime == NullDefault.DateTimeDefault)
                ResultDateTime = ServerApplication.GetDateNow();
            if (IsBlank(ResultBy) && CurrentUser != null && CurrentUser.Employee != null)
                ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
            if (CompletedDateTime == NullDefault.DateTimeDefault)
                CompletedDateTime = ResultDateTime;

            // The inspection is saved first because SaveViolations writes InspectionKey into each
            // violation and saves nothing while the key is 1 or less.
            result = Save();
            if (result.HasFailed)
                return result;
            result += SaveViolations();
            if (result.HasFailed)
                return result;

            // Example: action NoReInspection with CheckForPartial set and IsPartial true still
            // gives needsReInspection true, so the automatic status is not applied below.
            ProjectInspectionResultAction action = InspectionResult.ResultAction;
            bool needsReInspection = action == ProjectInspectionResultAction.Reschedule || (InspectionResult.CheckForPartial && IsPartial);

            if (GetOpenCodeViolationCount() > 0)
            {
                // With no compliance info the status is blank, the date stays unset
                // (ApplyViolationStatus then uses now) and there is no note.
                string status = complianceInfo == null ? "" : (complianceInfo.ViolationStatus.Code ?? "").Trim();
                DateTime when = complianceInfo == null ? NullDefault.DateTimeDefault : complianceInfo.StatusDateTime;
                string note = complianceInfo == null ? "" : complianceInfo.Comments;
                // The automatic status applies only when the caller gave no status, no
                // re-inspection is needed and the action is exactly NoReInspection; if that code
                // is blank too, nothing is applied.
                if (status.Length == 0 && !needsReInspection && action == ProjectInspectionResultAction.NoReInspection)
                    status = (InspectionResult.AutoComplianceCodeViolationStatus.Code ?? "").Trim();
                if (status.Length > 0)
                    result += ApplyViolationStatus(status, when, note);
            }

            // A needed re-inspection without a template is skipped with no error.
            if (needsReInspection && reInspection != null)
                result += CreateReInspection(reInspection);
            // A failure here stops the log and state change, but the inspection and violations
            // saved above stay saved by this method.
            if (result.HasFailed)
                return result;

            InspectionLog.Write(CurrentUser, InspectionKey, "Result " + code + " recorded.");
            // The application only moves on when its key is greater than 1.
            if (ProjectApplication.ProjectApplicationKey > 1)
                result += ProjectApplication.ProcessNextState();
            return result;
        }

        // Group recording: takes the result, the inspection data and the new violations entered on
        // resultSource, then records.
        // closeStatus false leaves the violations' status alone; useDefault gives an unassigned
        // re-inspection this inspection's inspector.
        public Result RecordInspectionResult(IInspection resultSource, IInspectionCodeViolation complianceInfo, IInspection reInspection, bool useDefault, bool closeStatus)
        {
            // Passing null or this same object skips the copy and records the inspection's own
            // data.
            if (resultSource != null && !ReferenceEquals(resultSource, this))
            {
                // The code is always copied, even when blank; a blank code then fails with
                // NoResultCode in the two-argument overload.
                InspectionResult.Code = resultSource.InspectionResult.Code;
                // Each field below is copied only when the source holds a value: a non-blank
                // employee, a set date, a positive number, a trip key above 1 or non-blank
                // comments.
                if (!IsBlank(resultSource.InspectedBy))
                    InspectedBy.EmployeeID = resultSource.InspectedBy.EmployeeID;
                if (!IsBlank(resultSource.ResultBy))
                    ResultBy.EmployeeID = resultSource.ResultBy.EmployeeID;
                if (resultSource.StartDateTime != NullDefault.DateTimeDefault)
                    StartDateTime = resultSource.StartDateTime;
                if (resultSource.CompletedDateTime != NullDefault.DateTimeDefault)
                    CompletedDateTime = resultSource.CompletedDateTime;
                if (resultSource.ResultDateTime != NullDefault.DateTimeDefault)
                    ResultDateTime = resultSource.ResultDateTime;
                if (resultSource.InspectionHours > 0)
                    InspectionHours = resultSource.InspectionHours;
                if (resultSource.OdometerStart > 0)
                    OdometerStart = resultSource.OdometerStart;
                if (resultSource.OdometerStop > 0)
                    OdometerStop = resultSource.OdometerStop;
                if (resultSource.SameTripInspection > 1)
                    SameTripInspection = resultSource.SameTripInspection;
                if ((resultSource.Comments ?? "").Trim().Length > 0)
                    Comments = resultSource.Comments;
                if (resultSource.IsPartial)
                    IsPartial = true;
                // Only violations not yet loaded, meaning new entries on the source, are copied,
                // and they keep their status because reopen is false.
                foreach (IInspectionCodeViolation v in resultSource.InspectionCodeViolations)
                {
                    if (!v.IsLoaded)
                        InspectionCodeViolations.Add(CopyViolation(v, false));
                }
            }
            // The re-inspection takes this inspection's assignee only when it has none of its own.
            if (reInspection != null && useDefault && IsBlank(reInspection.AssignedTo) && !IsBlank(AssignedTo))
            {
                reInspection.AssignedTo.EmployeeID = AssignedTo.EmployeeID;
                reInspection.IsAssigned = true;
            }
            // A false closeStatus passes no compliance info, so only the automatic status from the
            // result code can be applied.
            return RecordInspectionResult(reInspection, closeStatus ? complianceInfo : null);
        }

        // Fills the flags and stamps a new inspection gets before its first save.
        internal void PrepareForSave(IAccessUser user)
        {
            // IsAssigned is only ever switched on here. ScheduledBy, CallDateTime and
            // ResultDateTime are filled only when blank, and ResultDateTime only when a result
            // code is present.
            IsScheduled = ScheduledDateTime != NullDefault.DateTimeDefault;
            if (!IsBlank(AssignedTo))
                IsAssigned = true;
            if (IsScheduled && IsBlank(ScheduledBy) && user != null && user.Employee != null)
                ScheduledBy.EmployeeID = user.Employee.EmployeeID;
            if (CallDateTime == NullDefault.DateTimeDefault)
                CallDateTime = ServerApplication.GetDateNow();
            if ((InspectionResult.Code ?? "").Trim().Length > 0 && ResultDateTime == NullDefault.DateTimeDefault)
                ResultDateTime = ServerApplication.GetDateNow();
        }

        public override Result Save()
        {
            // Keeps the flag tied to the date, so clearing the date clears the flag on the next
            // save.
            IsScheduled = ScheduledDateTime != NullDefault.DateTimeDefault;
            return base.Save();
        }

        Result SaveViolations()
        {
            Result result = Result.Success;
            // A key of 1 or less saves nothing and reports success.
            if (InspectionKey <= 1)
                return result;
            foreach (IInspectionCodeViolation v in InspectionCodeViolations)
            {
                v.InspectionKey = InspectionKey;
                result += v.Save();
                // Stops at the first failing save; the violations after it are left unsaved.
                if (result.HasFailed)
                    break;
            }
            return result;
        }

        Result ApplyViolationStatus(string status, DateTime when, string note)
        {
            Result result = Result.Success;
            // Every open violation gets the same timestamp, which defaults to now when none is
            // given.
            if (when == NullDefault.DateTimeDefault)
                when = ServerApplication.GetDateNow();
            foreach (IInspectionCodeViolation v in InspectionCodeViolations)
            {
                if (!v.IsOpen)
                    continue;
                v.ViolationStatus.Code = status;
                v.StatusDateTime = when;
                // A non-blank note is appended after a "<br><br>" separator. Example: existing
                // "Wall" plus note "Fixed" gives "Wall<br><br>Fixed", while blank comments are
                // simply replaced by the note.
                if ((note ?? "").Trim().Length > 0)
                    v.Comments = (v.Comments ?? "").Trim().Length == 0 ? note : v.Comments + "<br><br>" + note;
                result += v.Save();
                if (result.HasFailed)
                    break;
            }
            return result;
        }

        // A new inspection of the same type on the same application, with the schedule data of the
        // template; the open violations go along to be checked again.
        Result CreateReInspection(IInspection template)
        {
            // The type and location come from this inspection; the schedule, time preference and
            // comments come from the template.
            IInspection insp = ServerApplication.NewComponent<IInspection>(CurrentUser);
            insp.InspectionType = InspectionType;
            insp.Location = Location;
            insp.ScheduledDateTime = template.ScheduledDateTime;
            insp.TimePreference = template.TimePreference;
            insp.Comments = template.Comments;
            // The template's IsAssigned is copied only together with a non-blank assignee.
            if (!IsBlank(template.AssignedTo))
            {
                insp.AssignedTo.EmployeeID = template.AssignedTo.EmployeeID;
                insp.IsAssigned = template.IsAssigned;
            }
            // If the application rejects the new inspection, no violations are copied.
            Result result = ProjectApplication.AddInspection(insp);
            if (result.HasFailed)
                return result;
            // Open violations are copied without their status, attached to the new inspection's
            // key and saved; the first failing save returns at once.
            foreach (IInspectionCodeViolation v in InspectionCodeViolations)
            {
                if (!v.IsOpen)
                    continue;
                IInspectionCodeViolation copy = CopyViolation(v, true);
                copy.InspectionKey = insp.InspectionKey;
                result += copy.Save();
                if (result.HasFailed)
                    return result;
            }
            // The log row goes to this inspection, not to the new one, and names the new key.
            InspectionLog.Write(CurrentUser, InspectionKey, "Re-inspection " + insp.InspectionKey + " created.");
            return result;
        }

        // A new violation with the data of v (open again when reopen is true).
        IInspectionCodeViolation CopyViolation(IInspectionCodeViolation v, bool reopen)
        {
            IInspectionCodeViolation copy = ServerApplication.NewComponent<IInspectionCodeViolation>(CurrentUser);
            copy.CodeViolation.Code = v.CodeViolation.Code;
            copy.ViolationDateTime = v.ViolationDateTime;
            copy.Location = v.Location;
            copy.Comments = v.Comments;
            // With reopen true, the status code and status date keep the new component's defaults.
            if (!reopen)
            {
                copy.ViolationStatus.Code = v.ViolationStatus.Code;
                copy.StatusDateTime = v.StatusDateTime;
            }
            return copy;
        }

        static bool IsBlank(IEmployee e)
        {
            // Null, empty and whitespace-only employee IDs all count as blank.
            return e == null || (e.EmployeeID ?? "").Trim().Length == 0;
        }
    }

    public interface IInspectionCollection : IProjectCollection<IInspection>
    {
    }

    public class InspectionCollection : BusinessCollection<IInspection>, IInspectionCollection
    {
    }

    // Result codes of the business layer.
    public static class InspectionErrors
    {
        /// <summary>
        /// These codes go into a Result with ResultSeverity.Error; for example NoResultCode is
        /// returned when RecordInspectionResult gets a blank code.
        /// </summary>
        public const long NoInspection = 3607001;
        public const long NoApplication = 3607002;
        public const long InvalidInspectionType = 3607003;
        public const long NoResultCode = 3607004;
        public const long InvalidResultCode = 3607005;
        public const long ScheduleConditionFailed = 3607006;
        public const long DuplicateDetail = 3607007;
    }
}
