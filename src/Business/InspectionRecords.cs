/*
 * Defines the log rows and file attachments that Inspection exposes as child collections matched
 * on APPROJINSPKEY. The log type writes through its LogRow base, passing its own table and key
 * column names with the user and text. Attachment rows are plain mapped records with a file name,
 * description, time and the employee who attached them. Each record type comes with an empty
 * collection type used for the child lists.
 */
using System;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
    public interface IInspectionLog : IProjectComponent
    {
        int LogKey { get; set; }
        int InspectionKey { get; set; }
        DateTime LogDateTime { get; set; }
        IEmployee ChangedBy { get; set; }
        string Description { get; set; }
    }

    // One event in the life of an inspection (created, result recorded, ...).
    [Table("PROJINSPLOG")]
    public class InspectionLog : LogRow, IInspectionLog
    {
        [Column("APPROJINSPKEY")]
        public int InspectionKey { get; set; }

        /// <summary>
        /// Inspection calls this when a result is recorded and when a re-inspection is created; the
        /// table and column names fixed here pick the inspection log over other LogRow tables.
        /// </summary>
        internal static void Write(IAccessUser user, int inspectionKey, string text)
        {
            Write("PROJINSPLOG", "APPROJINSPKEY", user, inspectionKey, text);
        }
    }

    public interface IInspectionLogCollection : IProjectCollection<IInspectionLog>
    {
    }

    public class InspectionLogCollection : BusinessCollection<IInspectionLog>, IInspectionLogCollection
    {
    }

    public interface IInspectionAttachment : IProjectComponent
    {
        int AttachmentKey { get; set; }
        int InspectionKey { get; set; }
        string FileName { get; set; }
        string Description { get; set; }
        DateTime AttachedDateTime { get; set; }
        IEmployee AttachedBy { get; set; }
    }

    // A file attached to an inspection.
    [Table("PROJINSPATTACH")]
    public class InspectionAttachment : BusinessObject, IInspectionAttachment
    {
        [Column("ATTACHKEY", Key = true)]
        public int AttachmentKey { get; set; }

        /// <summary>
        /// Matches the APPROJINSPKEY that Inspection.InspectionAttachments uses to gather its
        /// children.
        /// </summary>
        [Column("APPROJINSPKEY")]
        public int InspectionKey { get; set; }

        [Column("FILENAME")]
        public string FileName { get; set; } = "";

        [Column("DESCRIPTION")]
        public string Description { get; set; } = "";

        [Column("ATTACHDTTM")]
        public DateTime AttachedDateTime { get; set; }

        [Reference("ATTACHEDBY")]
        public IEmployee AttachedBy { get { return GetRef<IEmployee>(); } set { SetRef(value); } }
    }

    public interface IInspectionAttachmentCollection : IProjectCollection<IInspectionAttachment>
    {
    }

    public class InspectionAttachmentCollection : BusinessCollection<IInspectionAttachment>, IInspectionAttachmentCollection
    {
    }
}
