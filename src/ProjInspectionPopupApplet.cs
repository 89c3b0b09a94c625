/*
 * Opens the ProjInspectionPopup.ascx search page through the base search applet; the parameterless
 * overload also sets the default title and passes true, while the other forwards the caller's
 * modal flag.
 */
namespace Welririx.CDR.Project {
    using Welririx.Search;
    using Welririx.Core;

    public class ProjInspectionPopupApplet : SearchApplet {
        public ProjInspectionPopupApplet() {}
        
        public override Result InitView() {
            this.DefaultTitle = "Project Inspection Popup Form";
            Result result = base.InitView(true, base.PagePath + "/ProjInspectionPopup.ascx");
            return result;
        }
        public Result InitView(bool modal) {
            Result result = base.InitView(modal, true, base.PagePath + "/ProjInspectionPopup.ascx");
            return result;
        }
    }
}
