using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// Read-only viewer of one project application, opened by its key (a number or numeric text, as a
    /// grid zoom passes it), with its details and inspections.
    /// </summary>
    public class ProjApplicationViewerApplet : ChildVisualApplet
    {
        private const string m_ProjApp = "ProjectApplication";

        protected override string PageUrl
        {
            get { return PagePath + "/ProjApplicationViewer.aspx"; }
        }

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            if (result.IsSuccess)
            {
                result += CompList.Add("Welririx.CDR.Project.ProjectApplication", m_ProjApp);
            }
            return result;
        }

        public override Result InitView(object key)
        {
            IProjectApplication app = (IProjectApplication)CompList.GetByID(m_ProjApp);
            if (app == null)
            {
                return Result.Failure("The project application component is not available.");
            }
            app.ProjectApplicationKey = Converter.CastToInt(key);
            Result result = app.LoadByKey();
            if (result.IsSuccess)
            {
                result += app.Details.Load();
                result += app.Inspections.Load();
                result += OpenWindow(PageUrl, 800, 560);
            }
            return result;
        }

        public Result OnClose()
        {
            return CloseView();
        }

        /// <summary>
        /// Opens the record-results search for this application's inspections.
        /// </summary>
        public Result OnRecordResults()
        {
            IProjectApplication app = (IProjectApplication)CompList.GetByID(m_ProjApp);
            return CallChildApplet("Welririx.CDR.Project.ProjInspectionRecordResultSearchApplet", null, app.ProjectApplicationKey);
        }

        /// <summary>
        /// The schedule search for this application's inspections, in a window over the viewer.
        /// </summary>
        public Result OnScheduleInspections()
        {
            IProjectApplication app = (IProjectApplication)CompList.GetByID(m_ProjApp);
            return CallChildApplet("Welririx.CDR.Project.ProjInspectionScheduleSearchApplet", null, app.ProjectApplicationKey, true);
        }
    }
}
