/*
 * Defines inspection types, filter groups of result codes, and links between groups and types. An
 * InspectionType is loaded either by key or by its code within an application type. LoadByCode
 * finds the key with a parameterized query and then loads by that key. Reading any reference
 * property runs Sync, which loads the type when its key was set after creation. LoadByKey lets a
 * newly typed code override the key, and ValidateInspectionType combines lookup with a check that
 * today lies inside the type's effective window.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Project
{
    public interface IInspectionTypeBase
    {
        int InspectionTypeKey { get; set; }
    }

    public interface IInspectionType : IInspectionTypeBase, IProjectComponent
    {
        string Code { get; set; }
        string Description { get; set; }
        IApplicationType ApplicationType { get; set; }
        IConditionFormula ScheduleConditionFormula { get; set; }
        IProcessState AddOnProcessState { get; set; }
        DateTime? EffectiveDate { get; set; }
        DateTime? ExpireDate { get; set; }

        Result ValidateInspectionType();
    }

    // A kind of inspection of one application type (code unique within the application type).
    [Table("PROJINSPTYPE")]
    public class InspectionType : BusinessObject, IInspectionType
    {
        /// <summary>
        /// Key and trimmed code of the last LoadByKey; Sync compares the key and LoadByKey compares
        /// the code.
        /// </summary>
        int loadedKey;
        string loadedCode;

        [Column("APPROJINSPTYPEKEY", Key = true)]
        public int InspectionTypeKey { get; set; }

        [Column("INSPTYPE")]
        public string Code { get; set; }

        [Column("DESCRIPTION")]
        public string Description { get; set; }

        [Reference("APTYPEKEY")]
        public IApplicationType ApplicationType { get { Sync(); return GetRef<IApplicationType>(); } set { SetRef(value); } }

        [Reference("SCHEDFORMULAKEY")]
        public IConditionFormula ScheduleConditionFormula { get { Sync(); return GetRef<IConditionFormula>(); } set { SetRef(value); } }

        [Reference("ADDONPROCESSSTATEKEY")]
        public IProcessState AddOnProcessState { get { Sync(); return GetRef<IProcessState>(); } set { SetRef(value); } }

        [Column("EFFDT")]
        public DateTime? EffectiveDate { get; set; }

        [Column("EXPDT")]
        public DateTime? ExpireDate { get; set; }

        // A code typed over the one loaded before (or set with a key alone) wins over the key: the
        // type is then loaded by that code.
        public override Result LoadByKey()
        {
            string typed = (Code ?? "").Trim(), before = loadedCode;
            // Setting loadedKey before loading means a Sync raised meanwhile, for example by
            // reading ApplicationType inside LoadByCode, finds the key already loaded and does not
            // re-enter.
            loadedKey = InspectionTypeKey;
            Result result = base.LoadByKey();
            loadedCode = (Code ?? "").Trim();
            // Example: a type loaded as code "A" with key 5 gets Code "B". Loading key 5
            // overwrites Code with "A", so "B" is restored and looked up by code. The inner
            // LoadByKey then loads "B" itself, so the test fails and the recursion ends.
            if (typed.Length > 0 && typed != before && typed != loadedCode)
            {
                Code = typed;
                return LoadByCode();
            }
            return result;
        }

        // A type whose key was set after creation (e.g. InspectionType.InspectionTypeKey = 3) loads
        // itself before its references are read.
        void Sync()
        {
            // An object loaded by other means takes its current key as loaded, so it is not loaded
            // again.
            if (IsLoaded && loadedKey == 0)
                loadedKey = InspectionTypeKey;
            // A key of 1 or less never triggers a load.
            if (InspectionTypeKey > 1 && InspectionTypeKey != loadedKey)
                LoadByKey();
        }

        // Loads by key when one is set, else by Code within ApplicationType.
        public override Result Load()
        {
            // A key above 1 wins; otherwise Code and ApplicationType must both be set for the
            // lookup.
            if (InspectionTypeKey > 1)
                return LoadByKey();
            return LoadByCode();
        }

        // Loads the type named by Code within the application type set on ApplicationType; fails with
        // Code 3607003 when there is no such type or it is not in effect today.
        public Result ValidateInspectionType()
        {
            string code = (Code ?? "").Trim();
            if (code.Length == 0)
                return Invalid("No inspection type was given.");
            Result result = InspectionTypeKey > 1 ? LoadByKey() : LoadByCode();
            if (result.HasFailed || result.IsNoDataFound || !IsLoaded)
                return Invalid("The inspection type " + code + " does not exist for this application type.");
            DateTime today = ServerApplication.GetDateToday();
            // Example: an expiry date of today already fails, while an effective date of today
            // passes; time of day is ignored on both.
            if ((EffectiveDate.HasValue && EffectiveDate.Value.Date > today) || (ExpireDate.HasValue && ExpireDate.Value.Date <= today))
                return Invalid("The inspection type " + code + " is not in effect.");
            // The application type is loaded only when it has a key above 1 and is not yet loaded.
            if (!ApplicationType.IsLoaded && ApplicationType.ApplicationTypeKey > 1)
                ApplicationType.LoadByKey();
            return Result.Success;
        }

        Result LoadByCode()
        {
            string code = (Code ?? "").Trim();
            int appType = ApplicationType.ApplicationTypeKey;
            // Uses the trimmed code and the application type's key as query parameters.
            object key = Db.Scalar("SELECT APPROJINSPTYPEKEY FROM PROJINSPTYPE WHERE INSPTYPE = @code AND APTYPEKEY = @apptype",
                "@code", code, "@apptype", appType);
            // When no row matches, InspectionTypeKey is left unchanged and NoDataFound is
            // returned.
            if (key == null || key is DBNull)
                return Result.NoDataFound;
            InspectionTypeKey = Converter.CastToInt(key);
            return LoadByKey();
        }

        Result Invalid(string message)
        {
            return new Result(this, InspectionErrors.InvalidInspectionType, ResultSeverity.Error, message);
        }
    }

    public interface IInspectionTypeCollection : IProjectCollection<IInspectionType>
    {
    }

    public class InspectionTypeCollection : BusinessCollection<IInspectionType>, IInspectionTypeCollection
    {
    }

    public interface IFilterGroup : IProjectComponent
    {
        int FilterGroupKey { get; set; }
        string Name { get; set; }
        CDRFilterCodeGroupType GroupType { get; set; }
        bool ShowAllCode { get; set; }
        IFilterGroupInspectionTypeLinkCollection InspectionTypeLinks { get; }
    }

    // A named group of result codes; linked to inspection types it restricts the codes they may get.
    // ShowAllCode lifts the restriction.
    [Table("FILTERGROUP")]
    public class FilterGroup : BusinessObject, IFilterGroup
    {
        [Column("FILTERGROUPKEY", Key = true)]
        public int FilterGroupKey { get; set; }

        [Column("NAME")]
        public string Name { get; set; }

        [Column("GROUPTYPE")]
        public CDRFilterCodeGroupType GroupType { get; set; }

        [Column("SHOWALLCODE")]
        public bool ShowAllCode { get; set; }

        /// <summary>
        /// Links are matched on FILTERGROUPKEY; the same column ties result-code links to the
        /// group.
        /// </summary>
        [Children(typeof(FilterGroupInspectionTypeLinkCollection), "FILTERGROUPKEY")]
        public IFilterGroupInspectionTypeLinkCollection InspectionTypeLinks { get { return GetChildren<IFilterGroupInspectionTypeLinkCollection>(); } }
    }

    public interface IFilterGroupCollection : IProjectCollection<IFilterGroup>
    {
    }

    public class FilterGroupCollection : BusinessCollection<IFilterGroup>, IFilterGroupCollection
    {
    }

    public interface IFilterGroupInspectionTypeLink : IProjectComponent
    {
        int LinkKey { get; set; }
        IFilterGroup FilterGroup { get; set; }
        IInspectionType InspectionType { get; set; }
    }

    // Links a filter group to an inspection type.
    [Table("FILTERGROUPINSPTYPE")]
    public class FilterGroupInspectionTypeLink : BusinessObject, IFilterGroupInspectionTypeLink
    {
        [Column("LINKKEY", Key = true)]
        public int LinkKey { get; set; }

        [Reference("FILTERGROUPKEY")]
        public IFilterGroup FilterGroup { get { return GetRef<IFilterGroup>(); } set { SetRef(value); } }

        /// <summary>
        /// Matched on APPROJINSPTYPEKEY, the same key column Inspection.InspectionType uses.
        /// </summary>
        [Reference("APPROJINSPTYPEKEY")]
        public IInspectionType InspectionType { get { return GetRef<IInspectionType>(); } set { SetRef(value); } }
    }

    public interface IFilterGroupInspectionTypeLinkCollection : IProjectCollection<IFilterGroupInspectionTypeLink>
    {
    }

    public class FilterGroupInspectionTypeLinkCollection : BusinessCollection<IFilterGroupInspectionTypeLink>, IFilterGroupInspectionTypeLinkCollection
    {
    }
}
