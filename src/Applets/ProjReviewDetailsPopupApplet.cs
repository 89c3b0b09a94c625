using Welririx.Core;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// Picker of review detail types. Review details are application details, so this is the application
    /// detail type picker under its own title (the openers declare its moniker but do not call it yet).
    /// </summary>
    public class ProjReviewDetailsPopupApplet : ProjApplicationDetailsPopupApplet
    {
        protected override string PopupTitle
        {
            get { return "Review Detail Types"; }
        }
    }
}
