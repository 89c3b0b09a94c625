using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
    public interface IApplicationType : IProjectComponent
    {
        int ApplicationTypeKey { get; set; }
        string ApplicationType { get; set; }
        string Description { get; set; }
    }

    // Holds the name column: a class may not declare a member named like itself, so ApplicationType
    // inherits its ApplicationType property from here.
    public abstract class ApplicationTypeBase : BusinessObject
    {
        [Column("APTYPE", ID = true)]
        public string ApplicationType { get; set; }
    }

    [Table("APPLICATIONTYPE")]
    public class ApplicationType : ApplicationTypeBase, IApplicationType
    {
        [Column("APTYPEKEY", Key = true)]
        public int ApplicationTypeKey { get; set; }

        [Column("DESCRIPTION")]
        public string Description { get; set; }
    }

    public interface IProjectApplicationStatus : IProjectComponent
    {
        string Code { get; set; }
        string Description { get; set; }
    }

    // Status of an application; the code is the last segment of the status access paths.
    [Table("PROJAPPSTATUS")]
    public class ProjectApplicationStatus : BusinessObject, IProjectApplicationStatus
    {
        [Column("PROJAPPLICATIONSTATUS", Key = true)]
        public string Code { get; set; }

        [Column("DESCRIPTION")]
        public string Description { get; set; }
    }

    public interface IProcessState : IProjectComponent
    {
        int ProcessStateKey { get; set; }
        string Description { get; set; }
        IProcessState NextProcessState { get; set; }
        IProjectApplicationStatus ProjectApplicationStatus { get; set; }
    }

    // A milestone of the application workflow; NextProcessState follows it, and an application that
    // reaches it takes its status.
    [Table("PROCESSSTATE")]
    public class ProcessState : BusinessObject, IProcessState
    {
        [Column("PROCESSSTATEKEY", Key = true)]
        public int ProcessStateKey { get; set; }

        [Column("DESCRIPTION")]
        public string Description { get; set; }

        [Reference("NEXTPROCESSSTATEKEY")]
        public IProcessState NextProcessState { get { return GetRef<IProcessState>(); } set { SetRef(value); } }

        [Reference("PROJAPPLICATIONSTATUS")]
        public IProjectApplicationStatus ProjectApplicationStatus { get { return GetRef<IProjectApplicationStatus>(); } set { SetRef(value); } }
    }

    public interface IConditionFormula : IProjectComponent
    {
        int HandlerKey { get; set; }
        string HandlerDisplayName { get; set; }
        string ClassName { get; set; }
    }

    // An event handler (rule) run through ServerApplication.InvokeSpecificEvent.
    [Table("EVENTHANDLER")]
    public class ConditionFormula : BusinessObject, IConditionFormula
    {
        [Column("HANDLERKEY", Key = true)]
        public int HandlerKey { get; set; }

        [Column("HANDLERDISPLAYNAME")]
        public string HandlerDisplayName { get; set; }

        [Column("CLASSNAME")]
        public string ClassName { get; set; }
    }

    public interface IAccessItem : IProjectComponent
    {
        int AccessId { get; set; }
    }

    // A defined access path.
    [Table("ACCESSITEM")]
    public class AccessItem : BusinessObject, IAccessItem
    {
        [Column("ACCESSID", Key = true)]
        public int AccessId { get; set; }
    }

    public interface IViolationStatus : IProjectComponent
    {
        string Code { get; set; }
        string Description { get; set; }
    }

    // Status of a code violation; a blank code means the violation is open.
    [Table("VIOLSTATUS")]
    public class ViolationStatus : BusinessObject, IViolationStatus
    {
        // No status given is the stored ' ' (open), as the callers compare it.
        public ViolationStatus() { Code = " "; }

        [Column("VIOLSTATUS", Key = true)]
        public string Code { get; set; }

        [Column("DESCRIPTION")]
        public string Description { get; set; }
    }

    public interface ICodeViolation : IProjectComponent
    {
        string Code { get; set; }
        string Description { get; set; }
        string CodeText { get; set; }
    }

    // A code (ordinance) section that can be violated.
    [Table("CODEVIOLATION")]
    public class CodeViolation : BusinessObject, ICodeViolation
    {
        [Column("VIOLCODE", Key = true)]
        public string Code { get; set; }

        [Column("DESCRIPTION")]
        public string Description { get; set; }

        [Column("CODETEXT")]
        public string CodeText { get; set; }
    }
}
