/*
 * Defines result codes keyed by the code string, and links that put codes into filter groups.
 * InspectionResult keeps its definition fields in step with Code lazily. Reading CheckForPartial,
 * ResultAction or AutoComplianceCodeViolationStatus calls Sync, which reloads when the trimmed
 * code differs from the one last loaded and falls back to defaults for a blank or unknown code.
 * LoadByKey records the code it loads, so Sync does not load it a second time.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
    public interface IInspectionResult : IProjectComponent
    {
        string Code { get; set; }
        string Description { get; set; }
        bool CheckForPartial { get; set; }
        ProjectInspectionResultAction ResultAction { get; set; }
        IViolationStatus AutoComplianceCodeViolationStatus { get; set; }
        DateTime? EffectiveDate { get; set; }
        DateTime? ExpireDate { get; set; }
    }

    // A result code: what recording it leads to (ResultAction), whether a partial inspection forces a
    // re-inspection (CheckForPartial), and the status open violations get automatically.
    // The definition follows Code: reading a definition field after Code was changed loads that code.
    [Table("PROJINSPRESULT")]
    public class InspectionResult : BusinessObject, IInspectionResult
    {
        /// <summary>
        /// syncedCode starts as null. Reading a definition field while Code is blank therefore
        /// still runs Sync once ("" differs from null) and sets the defaults.
        /// </summary>
        string code = "", description = "", syncedCode;
        bool checkForPartial;
        ProjectInspectionResultAction resultAction;

        // Null is taken as "" (a page may hand over a missing control value).
        [Column("RESULT", Key = true)]
        public string Code { get { return code; } set { code = value ?? ""; } }

        [Column("DESCRIPTION")]
        public string Description { get { return description; } set { description = value ?? ""; } }

        [Column("CHECKPARTIAL")]
        public bool CheckForPartial
        {
            get { Sync(); return checkForPartial; }
            // Setters do not call Sync, so a value set here is replaced the next time Code changes
            // and a definition field is read.
            set { checkForPartial = value; }
        }

        [Column("RESULTACTION")]
        public ProjectInspectionResultAction ResultAction
        {
            get { Sync(); return resultAction; }
            set { resultAction = value; }
        }

        [Reference("AUTOCOMPLSTATUS")]
        public IViolationStatus AutoComplianceCodeViolationStatus
        {
            get { Sync(); return GetRef<IViolationStatus>(); }
            set { SetRef(value); }
        }

        [Column("EFFDT")]
        public DateTime? EffectiveDate { get; set; }

        [Column("EXPDT")]
        public DateTime? ExpireDate { get; set; }

        public override Result LoadByKey()
        {
            // The code is recorded before loading, so even a failed load is not retried by Sync
            // for that same code.
            syncedCode = Trimmed(Code);
            return base.LoadByKey();
        }

        // Loads the definition of the current code when it is not the one loaded last.
        void Sync()
        {
            string code = Trimmed(Code);
            if (code == syncedCode)
                return;
            syncedCode = code;
            // A blank code gets action None and no partial check without touching the database.
            if (code.Length == 0)
            {
                checkForPartial = false;
                resultAction = ProjectInspectionResultAction.None;
                return;
            }
            Result r = base.LoadByKey();
            // An unknown code gets the same defaults as a blank one.
            if (r.HasFailed || r.IsNoDataFound)
            {
                checkForPartial = false;
                resultAction = ProjectInspectionResultAction.None;
            }
        }

        static string Trimmed(string s)
        {
            return (s ?? "").Trim();
        }
    }

    public interface IInspectionResultCollection : IProjectCollection<IInspectionResult>
    {
    }

    public class InspectionResultCollection : BusinessCollection<IInspectionResult>, IInspectionResultCollection
    {
    }

    public interface IInspectionResultGroupLink : IProjectComponent
    {
        int LinkKey { get; set; }
        IFilterGroup FilterGroup { get; set; }
        IInspectionResult InspectionResult { get; set; }
    }

    // Puts a result code into a filter group.
    [Table("PROJINSPRESULTGRPLINK")]
    public class InspectionResultGroupLink : BusinessObject, IInspectionResultGroupLink
    {
        [Column("LINKKEY", Key = true)]
        public int LinkKey { get; set; }

        [Reference("FILTERGROUPKEY")]
        public IFilterGroup FilterGroup { get { return GetRef<IFilterGroup>(); } set { SetRef(value); } }

        /// <summary>
        /// Matched on the RESULT code column, the same key InspectionResult uses.
        /// </summary>
        [Reference("RESULT")]
        public IInspectionResult InspectionResult { get { return GetRef<IInspectionResult>(); } set { SetRef(value); } }
    }

    public interface IInspectionResultGroupLinkCollection : IProjectCollection<IInspectionResultGroupLink>
    {
    }

    public class InspectionResultGroupLinkCollection : BusinessCollection<IInspectionResultGroupLink>, IInspectionResultGroupLinkCollection
    {
    }
}
