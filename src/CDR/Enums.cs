namespace Welririx.CDR
{
    // Product families. The spellings the callers use are aliases of one value.
    public enum CDRProductFamily
    {
        Project = 2,
        PROJECT = 2,
        CDRProject = 2,
        eCDRProjectFamilyKey = 2
    }

    // Kinds of filter-code groups. Result codes are filtered per inspection type through filter groups
    // of this kind (FILTERGROUP.GROUPTYPE); all the spellings the callers use name that one kind.
    public enum CDRFilterCodeGroupType
    {
        InspectionResult = 1,
        InspectionResultCode = 1,
        I = 1,
        FilterByInspectionOutcome = 1
    }

    // What recording a result code leads to (PROJINSPRESULT.RESULTACTION).
    public enum ProjectInspectionResultAction
    {
        None = 0,
        Reschedule = 1,
        ReInspection = 1,
        RESCHEDULE = 1,
        NoReInspection = 2,
        COMPLY = 2
    }

    // Fields and tabs a milestone constraint can govern (PROJCONSTRAINT.CONTROLTYPE).
    public enum CDRConstraintControlEnum
    {
        SiteTab = 1,
        Inspection_CalcVal,
        Inspection_DecVal,
        Inspection_Size,
        Inspection_SizeDesc,
        Inspection_Label,
        Inspection_Number,
        Inspection_Subdivision,
        Inspection_WorkType,
        Inspection_Projects,
        Inspection_Pages,
        Inspection_Priority,
        Inspection_OccupType,
        Inspection_Comments
    }

    // What a constraint does to its field (PROJCONSTRAINT.SETTING).
    public enum CDRConstraintsEnum
    {
        Available = 0,
        Hide = 1,
        Disable = 2
    }

    // How the application's site is given (TEMPLATESETUP.PROPERTYOPTION).
    public enum ApplicationSiteOption
    {
        eApplicationLocationUsed = 1
    }

    public static class CommonConstants
    {
        // Known application type keys; 1 is the [None] row.
        public enum eProjApplicationTypeKnownKey
        {
            eProjApplicationTypeKVLNone = 1
        }
    }

    public static class CDRCommonHelper
    {
        // Known process state keys; 1 is the [None] row.
        public enum ProjProcessKVLEntries
        {
            NONE = 1
        }
    }
}
