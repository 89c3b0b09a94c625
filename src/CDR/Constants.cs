namespace Welririx.CDR
{
    // Monikers of applets the project opens by constant.
    public static class ApplicationComponents
    {
        public const string ProjInspectionRecordResultApplet = "Welririx.CDR.Project.ProjInspectionRecordResultApplet";
        public const string InspectorPopupApplet = "Welririx.CDR.Project.InspectorPopupApplet";
    }

    // Names of shared components handed to popups.
    public static class SharedComponents
    {
        public const string Employee = "Welririx.Core.Business.Employee";
        public const string EmployeeId = "EmployeeID";
    }
}
