/*
 * Maps PROJINSPVIOL rows to inspection code violations, with references to the violation code and
 * its status. IsOpen is worked out from the status rather than stored. Save gives a never-loaded
 * violation a new key and stamps the violation time. The collection saves its members in turn
 * through ManageBulkUpdateCodeViolation.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
    public interface IInspectionCodeViolation : IProjectComponent
    {
        int InspectionCodeViolationKey { get; set; }
        int InspectionKey { get; set; }
        ICodeViolation CodeViolation { get; set; }
        DateTime ViolationDateTime { get; set; }
        IViolationStatus ViolationStatus { get; set; }
        DateTime StatusDateTime { get; set; }
        string Location { get; set; }
        string Comments { get; set; }
        bool IsOpen { get; }
    }

    // A code violation found on an inspection; open while its status is blank.
    [Table("PROJINSPVIOL")]
    public class InspectionCodeViolation : BusinessObject, IInspectionCodeViolation
    {
        [Column("APPROJINSPVIOLKEY", Key = true)]
        public int InspectionCodeViolationKey { get; set; }

        /// <summary>
        /// The inspection is held as a plain key, unlike the code and status, which are references.
        /// </summary>
        [Column("APPROJINSPKEY")]
        public int InspectionKey { get; set; }

        [Reference("VIOLCODE")]
        public ICodeViolation CodeViolation { get { return GetRef<ICodeViolation>(); } set { SetRef(value); } }

        [Column("VIOLDTTM")]
        public DateTime ViolationDateTime { get; set; }

        [Reference("VIOLSTATUS")]
        public IViolationStatus ViolationStatus { get { return GetRef<IViolationStatus>(); } set { SetRef(value); } }

        [Column("STATUSDTTM")]
        public DateTime StatusDateTime { get; set; }

        /// <summary>
        /// Location and Comments start as "" rather than null.
        /// </summary>
        [Column("LOC")]
        public string Location { get; set; } = "";

        [Column("COMMENTS")]
        public string Comments { get; set; } = "";

        public bool IsOpen
        {
            // A null status is open. A status whose Code is null or "   " trims to length 0 and is
            // also open. A code such as "X" makes the violation closed.
            get { return ViolationStatus == null || (ViolationStatus.Code ?? "").Trim().Length == 0; }
        }

        // A violation that was never loaded or saved is new: the key it has is a placeholder from the page
        // (ProjInspCodeViolationGroupApplet), so it is stored under a new key.
        public override Result Save()
        {
            if (!IsLoaded)
                InspectionCodeViolationKey = 0;
            // Only the default date is replaced with the server's current time; a date the caller
            // set is kept.
            if (ViolationDateTime == NullDefault.DateTimeDefault)
                ViolationDateTime = ServerApplication.GetDateNow();
            return base.Save();
        }
    }

    public interface IInspectionCodeViolationCollection : IProjectCollection<IInspectionCodeViolation>
    {
        Result ManageBulkUpdateCodeViolation();
    }

    public class InspectionCodeViolationCollection : BusinessCollection<IInspectionCodeViolation>, IInspectionCodeViolationCollection
    {
        // Saves every violation in the collection; stops at the first failure.
        public Result ManageBulkUpdateCodeViolation()
        {
            Result result = Result.Success;
            foreach (IInspectionCodeViolation v in this)
            {
                result += v.Save();
                // Each result is added to the running total. If the third of five saves fails, the
                // first two are already saved, the last two are not tried, and the returned result
                // carries the failure.
                if (result.HasFailed)
                    break;
            }
            return result;
        }
    }
}
