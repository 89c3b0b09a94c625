using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Project
{
    public interface IInspectionDetailType : IProjectComponent
    {
        int InspectionDetailTypeKey { get; set; }
        string Description { get; set; }
        IInspectionType InspectionType { get; set; }
        IConditionFormula AddOnConditionFormula { get; set; }
        int DisplayOrder { get; set; }
        string PagePath { get; set; }
        string ClassName { get; set; }
        IAccessItem AccessItem { get; set; }
    }

    // A kind of detail that can be added to inspections of one inspection type.
    [Table("PROJINSPDTLTYPE")]
    public class InspectionDetailType : BusinessObject, IInspectionDetailType
    {
        [Column("APPROJINSPDTLTYPEKEY", Key = true)]
        public int InspectionDetailTypeKey { get; set; }

        [Column("DESCRIPTION")]
        public string Description { get; set; } = "";

        [Reference("APPROJINSPTYPEKEY")]
        public IInspectionType InspectionType { get { return GetRef<IInspectionType>(); } set { SetRef(value); } }

        [Reference("ADDONFORMULAKEY")]
        public IConditionFormula AddOnConditionFormula { get { return GetRef<IConditionFormula>(); } set { SetRef(value); } }

        [Column("DISPLAYORDER")]
        public int DisplayOrder { get; set; }

        [Column("PAGEPATH")]
        public string PagePath { get; set; } = "";

        [Column("CLASSNAME")]
        public string ClassName { get; set; } = "";

        [Reference("ACCESSID")]
        public IAccessItem AccessItem { get { return GetRef<IAccessItem>(); } set { SetRef(value); } }
    }

    public interface IInspectionDetail : IProjectComponent
    {
        int InspectionDetailKey { get; set; }
        IInspection Inspection { get; set; }
        IInspectionDetailType InspectionDetailType { get; set; }
        string DetailValue { get; set; }
        string Comments { get; set; }
        Result AddInspectionDetail();
    }

    // A detail recorded on an inspection; every change is logged (PROJINSPDTLLOG).
    [Table("PROJINSPDTL")]
    public class InspectionDetail : BusinessObject, IInspectionDetail
    {
        [Column("APPROJINSPDTLKEY", Key = true)]
        public int InspectionDetailKey { get; set; }

        [Reference("APPROJINSPKEY")]
        public IInspection Inspection { get { return GetRef<IInspection>(); } set { SetRef(value); } }

        [Reference("APPROJINSPDTLTYPEKEY")]
        public IInspectionDetailType InspectionDetailType { get { return GetRef<IInspectionDetailType>(); } set { SetRef(value); } }

        [Column("DETAILVALUE")]
        public string DetailValue { get; set; } = "";

        [Column("COMMENTS")]
        public string Comments { get; set; } = "";

        // Stores a new detail of the set type on the set inspection; a type the inspection already has
        // is refused.
        public Result AddInspectionDetail()
        {
            int insp = Inspection.InspectionKey, type = InspectionDetailType.InspectionDetailTypeKey;
            if (insp <= 1 || type <= 1)
                return new Result(this, InspectionErrors.NoInspection, ResultSeverity.Error, "An inspection detail needs an inspection and a detail type.");
            object n = Db.Scalar("SELECT COUNT(*) FROM PROJINSPDTL WHERE APPROJINSPKEY = @insp AND APPROJINSPDTLTYPEKEY = @type",
                "@insp", insp, "@type", type);
            if (Converter.CastToInt(n) > 0)
                return new Result(this, InspectionErrors.DuplicateDetail, ResultSeverity.Error, "The inspection already has this detail.");
            InspectionDetailKey = 0;
            Result result = base.Save();
            if (result.IsSuccess)
            {
                InspectionDetailLog.Write(CurrentUser, InspectionDetailKey, "Detail added.");
                // The type was given by its key only: loaded, so the new row shows its description.
                InspectionDetailType.LoadByKey();
            }
            return result;
        }

        public override Result Save()
        {
            bool isNew = !IsLoaded;
            bool changed = isNew || !Equals(GetOriginalDataValue("DetailValue"), DetailValue) || !Equals(GetOriginalDataValue("Comments"), Comments)
                || !Equals(Converter.CastToInt(GetOriginalDataValue("InspectionDetailType")), InspectionDetailType.InspectionDetailTypeKey);
            Result result = base.Save();
            if (result.IsSuccess && changed)
                InspectionDetailLog.Write(CurrentUser, InspectionDetailKey, isNew ? "Detail added." : "Detail changed.");
            return result;
        }

        public override Result Delete()
        {
            int key = InspectionDetailKey;
            Result result = base.Delete();
            if (result.IsSuccess)
                InspectionDetailLog.Write(CurrentUser, key, "Detail deleted.");
            return result;
        }
    }

    public interface IInspectionDetailCollection : IProjectCollection<IInspectionDetail>
    {
    }

    public class InspectionDetailCollection : BusinessCollection<IInspectionDetail>, IInspectionDetailCollection
    {
    }

    public interface IInspectionDetailLog : IProjectComponent
    {
        int LogKey { get; set; }
        IInspectionDetail InspectionDetail { get; set; }
        DateTime LogDateTime { get; set; }
        IEmployee ChangedBy { get; set; }
        string Description { get; set; }
    }

    // One change of an inspection detail.
    [Table("PROJINSPDTLLOG")]
    public class InspectionDetailLog : BusinessObject, IInspectionDetailLog
    {
        [Column("LOGKEY", Key = true)]
        public int LogKey { get; set; }

        [Reference("APPROJINSPDTLKEY")]
        public IInspectionDetail InspectionDetail { get { return GetRef<IInspectionDetail>(); } set { SetRef(value); } }

        [Column("LOGDTTM")]
        public DateTime LogDateTime { get; set; }

        [Reference("EMPLOYEEID")]
        public IEmployee ChangedBy { get { return GetRef<IEmployee>(); } set { SetRef(value); } }

        [Column("DESCRIPTION")]
        public string Description { get; set; } = "";

        internal static void Write(IAccessUser user, int detailKey, string text)
        {
            Db.Execute("INSERT INTO PROJINSPDTLLOG (LOGKEY, APPROJINSPDTLKEY, LOGDTTM, EMPLOYEEID, DESCRIPTION) " +
                "VALUES ((SELECT IFNULL(MAX(LOGKEY), 1) + 1 FROM PROJINSPDTLLOG), @detail, @when, @emp, @text)",
                "@detail", detailKey, "@when", Converter.CastToString(ServerApplication.GetDateNow()),
                "@emp", user != null && user.Employee != null ? user.Employee.EmployeeID : " ", "@text", text);
        }
    }

    public interface IInspectionDetailLogCollection : IProjectCollection<IInspectionDetailLog>
    {
        int InspectionDetail { get; set; }
    }

    // The log of the detail whose key is set in InspectionDetail (a filter of Load()).
    public class InspectionDetailLogCollection : BusinessCollection<IInspectionDetailLog>, IInspectionDetailLogCollection
    {
        [Column("APPROJINSPDTLKEY")]
        public int InspectionDetail { get; set; }
    }

    public interface IApplicationDetailType : IProjectComponent
    {
        int ApplicationDetailTypeKey { get; set; }
        string Description { get; set; }
        IApplicationType ApplicationType { get; set; }
        int DisplayOrder { get; set; }
        string PagePath { get; set; }
        string ClassName { get; set; }
        IAccessItem AccessItem { get; set; }
    }

    // A kind of detail that can be added to applications of one application type.
    [Table("APDTLTYPE")]
    public class ApplicationDetailType : BusinessObject, IApplicationDetailType
    {
        [Column("APDTLTYPEKEY", Key = true)]
        public int ApplicationDetailTypeKey { get; set; }

        [Column("DESCRIPTION")]
        public string Description { get; set; } = "";

        [Reference("APTYPEKEY")]
        public IApplicationType ApplicationType { get { return GetRef<IApplicationType>(); } set { SetRef(value); } }

        [Column("DISPLAYORDER")]
        public int DisplayOrder { get; set; }

        [Column("PAGEPATH")]
        public string PagePath { get; set; } = "";

        [Column("CLASSNAME")]
        public string ClassName { get; set; } = "";

        [Reference("ACCESSID")]
        public IAccessItem AccessItem { get { return GetRef<IAccessItem>(); } set { SetRef(value); } }
    }

    public interface IApplicationDetail : IProjectComponent
    {
        int ApplicationDetailKey { get; set; }
        IProjectApplication ProjectApplication { get; set; }
        IApplicationDetailType ApplicationDetailType { get; set; }
        string DetailValue { get; set; }
        string Comments { get; set; }
        Result AddApplicationDetail();
    }

    // A detail recorded on an application.
    [Table("APPROJDTL")]
    public class ApplicationDetail : BusinessObject, IApplicationDetail
    {
        [Column("APPROJDTLKEY", Key = true)]
        public int ApplicationDetailKey { get; set; }

        [Reference("APPROJKEY")]
        public IProjectApplication ProjectApplication { get { return GetRef<IProjectApplication>(); } set { SetRef(value); } }

        [Reference("APDTLTYPEKEY")]
        public IApplicationDetailType ApplicationDetailType { get { return GetRef<IApplicationDetailType>(); } set { SetRef(value); } }

        [Column("DETAILVALUE")]
        public string DetailValue { get; set; } = "";

        [Column("COMMENTS")]
        public string Comments { get; set; } = "";

        // Stores a new detail of the set type on the set application; a type the application already
        // has is refused.
        public Result AddApplicationDetail()
        {
            int app = ProjectApplication.ProjectApplicationKey, type = ApplicationDetailType.ApplicationDetailTypeKey;
            if (app <= 1 || type <= 1)
                return new Result(this, InspectionErrors.NoApplication, ResultSeverity.Error, "An application detail needs an application and a detail type.");
            object n = Db.Scalar("SELECT COUNT(*) FROM APPROJDTL WHERE APPROJKEY = @app AND APDTLTYPEKEY = @type",
                "@app", app, "@type", type);
            if (Converter.CastToInt(n) > 0)
                return new Result(this, InspectionErrors.DuplicateDetail, ResultSeverity.Error, "The application already has this detail.");
            ApplicationDetailKey = 0;
            Result result = Save();
            // The type was given by its key only: loaded, so the new row shows its description.
            if (result.IsSuccess)
                ApplicationDetailType.LoadByKey();
            return result;
        }
    }

    public interface IApplicationDetailCollection : IProjectCollection<IApplicationDetail>
    {
    }

    public class ApplicationDetailCollection : BusinessCollection<IApplicationDetail>, IApplicationDetailCollection
    {
    }
}
