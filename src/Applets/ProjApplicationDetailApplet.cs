using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// Modal editor of an application's details: the grid lists them, a picked row goes to the edit boxes
    /// (component "Detail", the collection's own item) and Save stores it. Closing returns true so the
    /// opener refreshes its detail grid.
    /// </summary>
    public class ProjApplicationDetailApplet : ChildVisualApplet
    {
        private const string m_ProjApp = "ProjectApplication";
        private const string m_Detail = "Detail";
        private const string DetailGridID = "gridDetails";

        protected override string PageUrl
        {
            get { return PagePath + "/ProjApplicationDetail.aspx"; }
        }

        public Result InitView(IProjectApplication application)
        {
            // Read again, so details the opener just added show their type.
            Result result = CompList.Add(application, m_ProjApp);
            if (result.IsSuccess)
            {
                result += application.Details.Load();
            }
            if (result.IsSuccess)
            {
                result += CompList.Add("Welririx.CDR.Project.ApplicationDetail", m_Detail);
                result += OpenModalWindow(PageUrl, 700, 480, "Application Details");
            }
            return result;
        }

        /// <summary>
        /// Puts the picked detail into the edit boxes.
        /// </summary>
        public Result OnDetailSelected()
        {
            IProjectApplication application = (IProjectApplication)CompList.GetByID(m_ProjApp);
            GridState state = GetControlValueContaining(DetailGridID) as GridState;
            if (application == null || state == null || state.SelectedKey == null)
            {
                return Result.Success;
            }
            IApplicationDetail detail = null;
            application.Details.FindByKey(Converter.CastToInt(state.SelectedKey), ref detail);
            return detail == null ? Result.Success : CompList.Add(detail, m_Detail);
        }

        public Result OnSaveDetail()
        {
            IApplicationDetail detail = (IApplicationDetail)CompList.GetByID(m_Detail);
            if (detail == null || detail.ApplicationDetailKey <= 1)
            {
                return OpenMessageBox("Pick a detail in the grid first.");
            }
            Result result = detail.Save();
            GridState state = GetControlValueContaining(DetailGridID) as GridState;
            if (result.IsSuccess && state != null)
            {
                result += state.Refresh(true);
            }
            return result;
        }

        public Result OnClose()
        {
            return CloseModalView(true);
        }
    }
}
