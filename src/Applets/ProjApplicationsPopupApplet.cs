using Welririx.Core;
using Welririx.Search;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// Search popup for project applications. Its grid is keyed by the application number (APNO), so the
    /// GridState it returns carries the chosen number in SelectedKey.
    /// </summary>
    public class ProjApplicationsPopupApplet : SearchApplet
    {
        private const string POPUPTITLE = "Project Applications";

        public Result InitView(bool modal)
        {
            this.DefaultTitle = POPUPTITLE;
            return base.InitView(modal, true, PagePath + "/ProjApplicationsPopup.ascx");
        }
    }
}
