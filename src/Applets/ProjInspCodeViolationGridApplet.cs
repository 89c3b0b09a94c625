using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// Child applet of the record-result and inspection-viewer pages: shows the code violations of the
    /// parent's inspection in grid gInspCodeViols (ProjInspCodeViolationGrid.ascx, over the component
    /// "InspectionCodeViolationCollection"), or NoProjInspCodeViolationGrid.ascx when there are none.
    /// The parents call ReloadInspectionsGrid after recording a result.
    /// </summary>
    public class ProjInspCodeViolationGridApplet : ChildVisualApplet
    {
        private const string m_Inspection = "Inspection";
        private const string m_Violations = "InspectionCodeViolationCollection";
        private const string ViolationGridID = "gInspCodeViols";

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            if (result.IsSuccess)
            {
                result += CompList.Add("Welririx.CDR.Project.InspectionCodeViolationCollection", m_Violations);
            }
            return result;
        }

        /// <summary>
        /// Shows the violations of the inspection the parent applet holds as "Inspection".
        /// </summary>
        public override Result InitView()
        {
            object inspection = Parent == null ? null : Parent.CompList.GetByID(m_Inspection);
            return inspection == null ? Result.Failure("No inspection to show the code violations of.") : InitView(inspection);
        }

        /// <summary>
        /// inspection is an IInspection or an inspection key.
        /// </summary>
        public override Result InitView(object inspection)
        {
            IInspection oInspection = inspection as IInspection;
            Result result = Result.Success;
            if (oInspection == null)
            {
                oInspection = (IInspection)NewComponent("Welririx.CDR.Project.Inspection");
                oInspection.InspectionKey = Converter.CastToInt(inspection);
                result = oInspection.LoadByKey();
            }
            if (result.IsSuccess)
            {
                result += CompList.Add(oInspection, m_Inspection);
                result += ShowViolations();
            }
            return result;
        }

        /// <summary>
        /// Reads the inspection's violations again (a result may have changed their status) and redraws.
        /// </summary>
        public Result ReloadInspectionsGrid()
        {
            IInspection inspection = (IInspection)CompList.GetByID(m_Inspection);
            if (inspection == null)
            {
                return Result.Success;
            }
            Result result = inspection.InspectionCodeViolations.Load();
            if (result.IsSuccess)
            {
                result += ShowViolations();
            }
            return result;
        }

        private Result ShowViolations()
        {
            IInspection inspection = (IInspection)CompList.GetByID(m_Inspection);
            IInspectionCodeViolationCollection violations = (IInspectionCodeViolationCollection)CompList.GetByID(m_Violations);
            Result result = violations.Clear();
            foreach (IInspectionCodeViolation violation in inspection.InspectionCodeViolations)
            {
                result += violations.Add(violation);
            }
            string view = violations.Count > 0 ? "/ProjInspCodeViolationGrid.ascx" : "/NoProjInspCodeViolationGrid.ascx";
            result += SetViewPage(PagePath + view);
            GridState state = GetControlValueContaining(ViolationGridID) as GridState;
            if (state != null)
            {
                result += state.Refresh(true);
            }
            return result;
        }
    }
}
