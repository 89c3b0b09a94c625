/*
 * Drives a search screen over inspections. Each InitView overload builds filter operatives (a
 * single-space result code, a project application key, and the current employee as assignee) and
 * loads the search layout control. PerformSearch limits each search to inspections whose result
 * code is null, empty or a single space. The record-result action reads the inspection keys of the
 * selected grid rows and opens a single-record applet for one key or a group applet for several,
 * with OnUpdateGrid as the callback that reruns the search and clears the grid selection. Two
 * popups pass values back: the group popup saves the chosen group key and fills the group name
 * box, and the project application popup keeps its source control in session until PopupClosed
 * writes the selection into that control.
 */
using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using System.Collections;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// The Applet class for Search
    /// </summary>
    public class ProjInspectionRecordResultSearchApplet : SearchApplet
    {
        /// <summary>
        /// Shown by OnRecordResult when GetMultipleInspectionKeys returns null, which happens when
        /// no grid control id is stored or no rows are selected.
        /// </summary>
        private const string NOINSPECTIONMSG = "No inspections are selected in the grid.";

        /// <summary>
        /// Constructor
        /// </summary>
        public ProjInspectionRecordResultSearchApplet()
            : base()
        {
        }

        /// <summary>
        /// Stores the source id from the where the user clicked the Popup link.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                // The key includes the context's instance id, so applets with different instance
                // ids in one session do not share a stored popup source. ProjApplicationsPopup
                // writes this entry and PopupClosed reads and removes it.
                return ((Context)VContext).InstanceId + "_SOURCE";
            }
        }

        /// <summary>
        /// Handles OnLoad event. Initial view for the applet.
        /// </summary>
        /// <returns>
        /// Returns the result of initialization
        /// </returns>
        public override Welririx.Core.Result InitView()
        {
            // The default view shows only inspections whose result code equals a single space.
            DBOperativeCollection ops = new DBOperativeCollection();
            ops.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.InspectionResult.Code", ComparisonOperator.Equal, " "));

            // The assignee filter is added only when the employee id is not a single space;
            // otherwise inspections for every assignee are included.
            if (this.CurrentUser.Employee.EmployeeID != " ")
            {
                ops.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.Equal, this.CurrentUser.Employee.EmployeeID.ToString()));
            }
            return base.InitView(true, this.PagePath + "/ProjInspectionRecordResultSearch.ascx", ops);
        }

        /// <summary>
        /// Overloaded method for InitView that accepts an applet key.
        /// </summary>
        /// <param name="key">applet key</param>
        /// <param name="bOpenInWindow">whether or not to open in window</param>
        /// <returns>Returns the result of InitView</returns>
        public Result InitView(object key, bool bOpenInWindow)
        {
            // Unlike the other two overloads, this one filters by project application key but not
            // by result code, so inspections that already have a result are included.
            DBOperativeCollection ops = new DBOperativeCollection();
            ops.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.ProjectApplication.ProjectApplicationKey", ComparisonOperator.Equal, key));

            if (this.CurrentUser.Employee.EmployeeID != " ")
            {
                ops.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.Equal, this.CurrentUser.Employee.EmployeeID.ToString()));
            }
            // bOpenInWindow is passed through to the base overload ahead of the same flag and
            // layout path that the other overloads use.
            return base.InitView(bOpenInWindow, true, this.PagePath + "/ProjInspectionRecordResultSearch.ascx", ops);
        }

        /// <summary>
        /// Overloaded method for InitView that accepts an applet key.
        /// </summary>
        /// <param name="key">applet key</param>
        /// <returns>Returns the result of InitView</returns>
        public Result InitView(int key)
        {
            DBOperativeCollection ops = new DBOperativeCollection();
            // Combines both filters, so for example key 42 yields only the inspections of
            // application 42 that have a single-space result code.
            ops.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.InspectionResult.Code", ComparisonOperator.Equal, " "));
            ops.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.ProjectApplication.ProjectApplicationKey", ComparisonOperator.Equal, key));

            if (this.CurrentUser.Employee.EmployeeID != " ")
            {
                ops.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.Equal, this.CurrentUser.Employee.EmployeeID.ToString()));
            }
            return base.InitView(true, this.PagePath + "/ProjInspectionRecordResultSearch.ascx", ops);
        }

        /// <summary>
        /// Handler for Search event
        /// </summary>
        /// <returns>Result after performing search.</returns>
        public override Result PerformSearch()
        {
            Result result = Result.Success;

            // An inspection counts as unresulted when its code is null, empty or a single space.
            // The three tests are grouped into one nested collection, built with the And and Or
            // concatenators, and handed to PerformSearchAddingWhereOps.
            DBOperativeCollection topOps = new DBOperativeCollection();
            DBOperativeCollection innerOps = new DBOperativeCollection();
            innerOps.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.InspectionResult.Code", ComparisonOperator.IsNull));
            innerOps.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.InspectionResult.Code", ComparisonOperator.Equal, ""));
            innerOps.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.InspectionResult.Code", ComparisonOperator.Equal, " "));
            topOps.Add(new IDOpNestCollection(innerOps, Concatinator.And, Concatinator.Or));

            // OnUpdateGrid also calls this method to refresh the grid after results are recorded,
            // so the same filter applies there.
            result = this.PerformSearchAddingWhereOps(topOps);

            return result;
        }

        /// <summary>
        /// Event to handle showing group name popup
        /// </summary>
        /// <returns>Result of showing popup</returns>
        public Result OnGroupNamePopup()
        {
            Result result = Result.Success;

            // The current text of the group name box is passed to the popup, together with true
            // and the project product family.
            string groupName = this.GetControlValueContaining("ebGroupName").ToString();
            result = this.CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", this.OnGroupClosePopup,
                                new Object[] { true, CDRProductFamily.PROJECT, groupName });

            return result;
        }

        /// <summary>
        /// Event to handle group name popup closing
        /// </summary>
        /// <param name="val">value from popup</param>
        /// <returns>Result of popup</returns>
        public Result OnGroupClosePopup(params object[] val)
        {
            Result result = Result.Success;

            // Only a GridState as the first value is treated as a selection. Any other close value
            // leaves the state and controls unchanged and still returns success.
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState gridState = val[0] as GridState;

                if (gridState != null && gridState.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow row in gridState.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            // Cells are matched by the Bind path of their column, so the key and
                            // the name are found whatever the column order.
                            if (cell.Column.ID != null)
                            {
                                if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                {
                                    int grpKey = int.Parse(cell.Value.ToString());
                                    // Keys of 1 or below are not saved, so a selected key of 1
                                    // leaves any earlier ApGroupKey value in place.
                                    if (grpKey > 1)
                                    {
                                        // With several selected rows, each later row with a key
                                        // above 1 overwrites the saved value, so the last such row
                                        // wins.
                                        this.SaveStateValue("ApGroupKey", grpKey);
                                    }
                                }
                                else if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                                {
                                    // The name goes to the group name box that opened the popup.
                                    this.SetControlValueContaining("ebGroupName", cell.Value.ToString());
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Event to handle record results button clicked
        /// </summary>
        /// <returns>Result of open screen</returns>
        public Result OnRecordResult()
        {
            Result result = Result.Success;

            // Null means nothing is selected. A non-null array has one slot per selected row.
            int[] inspKeysArr = GetMultipleInspectionKeys();

            if (inspKeysArr != null)
            {
                // One key opens the single-record applet with that int. Several keys open the
                // group applet with the whole array. Both receive OnUpdateGrid as their callback.
                if (inspKeysArr.Length == 1)
                {
                    this.CallChildApplet("Welririx.CDR.Project.ProjInspectionRecordResultApplet",
                            this.OnUpdateGrid, new Object[] { inspKeysArr[0] });
                }
                else
                {
                    this.CallChildApplet("Welririx.CDR.Project.ProjInspectionRecordResultGroupApplet",
                            this.OnUpdateGrid, new Object[] { inspKeysArr });
                }
            }
            else
            {
                this.OpenMessageBox(NOINSPECTIONMSG);
            }

            return result;
        }

        /// <summary>
        /// Event to update grid after record results change.
        /// </summary>
        /// <param name="vals">values to allow update.</param>
        /// <returns>Result of updating grid.</returns>
        public Result OnUpdateGrid(params object[] vals)
        {
            Result result = Result.Success;

            // The callback acts only when its first value is boolean true. The unboxing cast
            // throws if vals[0] is not a bool.
            if (vals.Length > 0 && (bool)vals[0])
            {
                result = this.PerformSearch();
                if (result.IsSuccess)
                {
                    // The selection is cleared only after a successful search, and the result of
                    // clearing it becomes the returned result.
                    GridState gs = (GridState)this.GetControlValContaining("gProjInspections");

                    if (gs != null)
                    {
                        result = gs.ClearSelections();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Event to update grid after record results change from GIS.
        /// </summary>
        /// <param name="cl">components to update from GIS.</param>
        /// <returns>Result of updating grid.</returns>
        public Result OnRecordResultFromGIS(ComponentList cl)
        {
            Result result = Result.Success;

            // An empty list opens nothing and returns success.
            if (cl.Count > 0)
            {
                // Each component is cast to IInspection to read its key. Because the query runs
                // when ToArray enumerates it, a component of another type makes the cast throw on
                // the next line.
                var inspKeysArr = from inspection in cl select ((IInspection)inspection).InspectionKey;
                int[] inspKeysInt = inspKeysArr.ToArray();

                // Example: three components give a three-key array for the group applet, while one
                // component passes that key alone to the single-record applet. No callback is
                // passed, so nothing in this method refreshes the grid.
                if (inspKeysInt.Length > 1)
                {
                    result = this.CallChildApplet("Welririx.CDR.Project.ProjInspectionRecordResultGroupApplet", null, new Object[] { inspKeysInt });
                }
                else
                {
                    result = this.CallChildApplet("Welririx.CDR.Project.ProjInspectionRecordResultApplet", null, new Object[] { inspKeysInt[0] });
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a multiple inspection key. An array of key values.
        /// </summary>
        /// <returns>An array containing multiple inspection key values.</returns>
        private int[] GetMultipleInspectionKeys()
        {
            int[] inspectionKeys = null;
            int count = 0;

            // The grid's control id is read from ControlValues under the EditBoxGridName key. A
            // missing or non-string entry gives null, and the method then returns null.
            string gridControlID = this.VContext.ControlValues[EditBoxGridName] as string;

            if (gridControlID != null)
            {
                GridState gridState = this.GetControlValue(gridControlID) as GridState;
                if (gridState != null && gridState.SelectedRows.Count > 0)
                {
                    // The array is sized to the number of selected rows. count advances once for
                    // each row in which an Inspection.InspectionKey cell is found, so a row
                    // without that cell leaves its slot at 0.
                    inspectionKeys = new int[gridState.SelectedRows.Count];
                    foreach (GridState.GridRow row in gridState.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if (cell.Column.ID != null && cell.Column.Bind.CompareTo("Inspection.InspectionKey") == 0)
                            {
                                inspectionKeys[count] = int.Parse(cell.Value.ToString());
                                count++;
                                // The method stops at the first key cell in the row, so each row
                                // fills at most one slot.
                                break;
                            }
                        }
                    }
                }
            }
            return inspectionKeys;
        }

        /// <summary>
        /// Gets an inspection key.
        /// </summary>
        /// <returns>A single inspection key as an int.</returns>
        private int GetInspectionKey()
        {
            int intInspKey = 0;
            string strGridId = "";

            // The grid is located by scanning ControlValues for the first key that ends in
            // gProjInspections.
            foreach (System.Collections.DictionaryEntry d in VContext.ControlValues)
            {
                if (d.Key.ToString().EndsWith("gProjInspections"))
                {
                    strGridId = d.Key.ToString();
                    break;
                }
            }

            if (strGridId != null)
            {
                GridState objGridState = GetControlValue(strGridId) as GridState;
                // Without a selected key, the user is asked to select a row and 0 is returned.
                if (objGridState != null && objGridState.SelectedKey != null)
                {
                    if (objGridState.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow row in objGridState.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (cell.Column.ID != null && cell.Column.Bind.CompareTo("Inspection.InspectionKey") == 0)
                                {
                                    // The break leaves only the cell loop, so with several
                                    // selected rows the key of the last row is returned.
                                    intInspKey = int.Parse(cell.Value.ToString());
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    this.OpenMessageBox("Select a row from the grid.");
                }
            }

            return intInspKey;
        }

        /// <summary>
        /// PopUp Project Applications.
        /// </summary>
        /// <returns>Success for the overall operation</returns>
        public Result ProjApplicationsPopup()
        {
            Result result = Result.Success;
            // The popup receives a single argument, true.
            object[] argumentsToPass = new object[1] { true };
            // The source id of the control that raised the popup is stored in session before the
            // child applet opens. PopupClosed needs it to know which control should receive the
            // chosen key.
            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
            result = CallChildApplet("Welririx.CDR.Project.ProjApplicationsPopupApplet", this.PopupClosed, argumentsToPass);
            return result;
        }

        /// <summary>
        /// Event to copy the selected project application back to the control
        /// </summary>
        /// <param name="info">values from popup</param>
        /// <returns>Result of copying back the selected project application</returns>
        public Result PopupClosed(params object[] info)
        {
            // Both a GridState result and a stored source are required. If either is missing,
            // nothing is written and success is returned.
            if (info != null && info.Length > 0 && info[0] is GridState &&
                this.VContext.Session[this.SessionPopupSource] != null)
            {
                string source = (string)this.VContext.Session[this.SessionPopupSource];
                // The session entry is removed before the selected key is checked, so a close with
                // no selection also clears it.
                this.VContext.Session.Remove(this.SessionPopupSource);
                GridState gState = info[0] as GridState;
                if (gState.SelectedKey != null)
                {
                    // The selected key is converted to a string and written into the control that
                    // opened the popup, and the result of that write is returned.
                    return SetControlValue(source, Converter.CastToString(gState.SelectedKey));
                }
            }
            return Result.Success;
        }
    }// class ProjInspectionRecordResultSearchApplet
}// namespace Welririx.CDR.Project
