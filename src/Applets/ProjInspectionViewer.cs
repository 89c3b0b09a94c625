using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// Code-behind of ProjInspectionViewer.aspx. ProjInspectionViewerApplet finds the tab pane tpApplInfo
    /// on it and hides btNext/btPrevious; every other control is reached through the applet by ID.
    /// </summary>
    public class ProjInspectionViewer : Welririx.UI.Web.Controls.Page
    {
        protected TabPane tpApplInfo;
        protected Welririx.UI.Web.Controls.Button btNext;
        protected Welririx.UI.Web.Controls.Button btPrevious;
    }
}
