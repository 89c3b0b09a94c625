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

    // What the inspection and application detail types share: description, order, page, class and access item.
    public abstract class DetailTypeBase : BusinessObject
    {
        [Column("DESCRIPTION")]
        public string Description { get; set; } = "";

        [Column("DISPLAYORDER")]
        public int DisplayOrder { get; set; }

        [Column("PAGEPATH")]
        public string PagePath { get; set; } = "";

        [Column("CLASSNAME")]
        public string ClassName { get; set; } = "";

        [Reference("ACCESSID")]
        public IAccessItem AccessItem { get { return GetRef<IAccessItem>(); } set { SetRef(value); } }
    }

    // A kind of detail that can be added to inspections of one inspection type.
    [Table("PROJINSPDTLTYPE")]
    public class InspectionDetailType : DetailTypeBase, IInspectionDetailType
    {
        [Column("APPROJINSPDTLTYPEKEY", Key = true)]
        public int InspectionDetailTypeKey { get; set; }

        [Reference("APPROJINSPTYPEKEY")]
        public IInspectionType InspectionType { get { return GetRef<IInspectionType>(); } set { SetRef(value); } }

        [Reference("ADDONFORMULAKEY")]
        public IConditionFormula AddOnConditionFormula { get { return GetRef<IConditionFormula>(); } set { SetRef(value); } }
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

    // What inspection and application details share: value, comments and adding one of a type.
    public abstract class DetailBase : BusinessObject
    {
        [Column("DETAILVALUE")]
        public string DetailValue { get; set; } = "";

        [Column("COMMENTS")]
        public string Comments { get; set; } = "";

        // Stores a new detail of the type on its owner (an "inspection" or "application", keyed by ownerColumn
        // in this table); a type the owner already has is refused.
        protected Result AddDetail(string owner, long noOwner, string ownerColumn, int ownerKey, string typeColumn, IBusinessComponent type, int typeKey)
        {
            if (ownerKey <= 1 || typeKey <= 1)
                return new Result(this, noOwner, ResultSeverity.Error, "An " + owner + " detail needs an " + owner + " and a detail type.");
            object n = Db.Scalar("SELECT COUNT(*) FROM " + Map.Table + " WHERE " + ownerColumn + " = @owner AND " + typeColumn + " = @type",
                "@owner", ownerKey, "@type", typeKey);
            if (Converter.CastToInt(n) > 0)
                return new Result(this, InspectionErrors.DuplicateDetail, ResultSeverity.Error, "The " + owner + " already has this detail.");
            KeyValue = 0;
            Result result = base.Save();
            // The type was given by its key only: loaded, so the new row shows its description.
            if (result.IsSuccess)
                type.LoadByKey();
            return result;
        }
    }

    // A detail recorded on an inspection; every change is logged (PROJINSPDTLLOG).
    [Table("PROJINSPDTL")]
    public class InspectionDetail : DetailBase, IInspectionDetail
    {
        [Column("APPROJINSPDTLKEY", Key = true)]
        public int InspectionDetailKey { get; set; }

        [Reference("APPROJINSPKEY")]
        public IInspection Inspection { get { return GetRef<IInspection>(); } set { SetRef(value); } }

        [Reference("APPROJINSPDTLTYPEKEY")]
        public IInspectionDetailType InspectionDetailType { get { return GetRef<IInspectionDetailType>(); } set { SetRef(value); } }

        // Stores a new detail of the set type on the set inspection (logged); a type the inspection already has
        // is refused.
        public Result AddInspectionDetail()
        {
            Result result = AddDetail("inspection", InspectionErrors.NoInspection, "APPROJINSPKEY", Inspection.InspectionKey,
                "APPROJINSPDTLTYPEKEY", InspectionDetailType, InspectionDetailType.InspectionDetailTypeKey);
            if (result.IsSuccess)
                InspectionDetailLog.Write(CurrentUser, InspectionDetailKey, "Detail added.");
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
    public class InspectionDetailLog : LogRow, IInspectionDetailLog
    {
        [Reference("APPROJINSPDTLKEY")]
        public IInspectionDetail InspectionDetail { get { return GetRef<IInspectionDetail>(); } set { SetRef(value); } }

        internal static void Write(IAccessUser user, int detailKey, string text)
        {
            Write("PROJINSPDTLLOG", "APPROJINSPDTLKEY", user, detailKey, text);
        }
    }

    // A row of a log table (LOGKEY, the logged row's key column, LOGDTTM, EMPLOYEEID, DESCRIPTION). Write adds one:
    // the next log key, now, the user's employee.
    public abstract class LogRow : BusinessObject
    {
        [Column("LOGKEY", Key = true)]
        public int LogKey { get; set; }

        [Column("LOGDTTM")]
        public DateTime LogDateTime { get; set; }

        [Reference("EMPLOYEEID")]
        public IEmployee ChangedBy { get { return GetRef<IEmployee>(); } set { SetRef(value); } }

        [Column("DESCRIPTION")]
        public string Description { get; set; } = "";

        internal static void Write(string table, string keyColumn, IAccessUser user, int key, string text)
        {
            Db.Execute("INSERT INTO " + table + " (LOGKEY, " + keyColumn + ", LOGDTTM, EMPLOYEEID, DESCRIPTION) " +
                "VALUES ((SELECT IFNULL(MAX(LOGKEY), 1) + 1 FROM " + table + "), @key, @when, @emp, @text)",
                "@key", key, "@when", Converter.CastToString(ServerApplication.GetDateNow()),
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
    public class ApplicationDetailType : DetailTypeBase, IApplicationDetailType
    {
        [Column("APDTLTYPEKEY", Key = true)]
        public int ApplicationDetailTypeKey { get; set; }

        [Reference("APTYPEKEY")]
        public IApplicationType ApplicationType { get { return GetRef<IApplicationType>(); } set { SetRef(value); } }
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
    public class ApplicationDetail : DetailBase, IApplicationDetail
    {
        [Column("APPROJDTLKEY", Key = true)]
        public int ApplicationDetailKey { get; set; }

        [Reference("APPROJKEY")]
        public IProjectApplication ProjectApplication { get { return GetRef<IProjectApplication>(); } set { SetRef(value); } }

        [Reference("APDTLTYPEKEY")]
        public IApplicationDetailType ApplicationDetailType { get { return GetRef<IApplicationDetailType>(); } set { SetRef(value); } }

        // Stores a new detail of the set type on the set application; a type the application already
        // has is refused.
        public Result AddApplicationDetail()
        {
            return AddDetail("application", InspectionErrors.NoApplication, "APPROJKEY", ProjectApplication.ProjectApplicationKey,
                "APDTLTYPEKEY", ApplicationDetailType, ApplicationDetailType.ApplicationDetailTypeKey);
        }
    }

    public interface IApplicationDetailCollection : IProjectCollection<IApplicationDetail>
    {
    }

    public class ApplicationDetailCollection : BusinessCollection<IApplicationDetail>, IApplicationDetailCollection
    {
    }
}
