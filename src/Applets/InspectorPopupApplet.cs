using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// Search popup for employees (ApplicationComponents.InspectorPopupApplet). The grid is keyed by the
    /// employee id, so the GridState it returns carries the chosen id in SelectedKey.
    /// </summary>
    public class InspectorPopupApplet : SearchApplet
    {
        /// <summary>
        /// componentMoniker names the employee class ("Welririx.Core.Business.Employee"); inspectorsOnly limits
        /// every search to inspectors. keyProperty is the key the opener reads, the grid's key column.
        /// </summary>
        public Result InitView(bool modal, bool inspectorsOnly, string componentMoniker, string keyProperty)
        {
            this.DefaultTitle = inspectorsOnly ? "Inspectors" : "Employees";
            DBOperativeCollection wheres = new DBOperativeCollection();
            int dot = componentMoniker.LastIndexOf('.');
            if (inspectorsOnly && dot > 0)
            {
                wheres.Add(new IDOperativeByCommonID(componentMoniker.Substring(0, dot), componentMoniker.Substring(dot + 1) + ".IsInspector",
                                                     ComparisonOperator.Equal, true));
            }
            return base.InitView(modal, true, PagePath + "/InspectorPopup.ascx", wheres);
        }
    }
}
