#region using statements
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Text;
using Welririx.UI.Web.Controls;
using System.Collections;
using Welririx.UI.Web.Events;
using Welririx.Core.Data;
using Welririx.CDR;
using Welririx.Core.Data.Paging;
using Welririx.Search;
using Welririx.Resources;
using Welririx.CDR.Project;
#endregion

namespace Welririx.CDR.Project
{
    /// <summary>
    /// ProjInspectionScheduleSearchApplet.
    /// </summary>
    public class ProjInspectionScheduleSearchApplet : SearchApplet
    {
        /// <summary>
        /// Key under which the template setup component is stored in CompList. SetDefaultValues
        /// adds it, and both InitView overloads look it up.
        /// </summary>
        private const string m_TMPL = "TemplateSetup";

        /// <summary>
        /// Session key scoped to this applet instance, so two open instances never share a popup
        /// source. It is set in ProjApplicationsPopup and removed in PopupClosed and
        /// CleanUpStateSettings.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE"; 
            }
        }

        /// <summary>
        /// Init the defaults.
        /// </summary>
        /// <returns>Result of the process.</returns>
        protected override Result SetDefaultValues()
        {
            Result iResult = base.SetDefaultValues();

            // Defaults are rebuilt only when the base defaults succeed; otherwise the failing
            // result is returned unchanged.
            if (iResult.IsSuccess)
            {
                if (CompList != null)
                {
                    // Clearing first keeps a single template setup in the list across repeated
                    // default loads.
                    CompList.Clear();
                }

                //setting the search options...sometimes based on levels
                ITemplateSetup oSetup = (ITemplateSetup)NewComponent("Welririx.CDR.TemplateSetup", this.CurrentUser);
                if (oSetup != null)
                {
                    // The setup is loaded for the project product family. Its PropertyOption
                    // decides which search page layout is used.
                    oSetup.PrimaryKey = CDRProductFamily.eCDRProjectFamilyKey;
                    oSetup.LoadByKey();
                    this.CompList.Add(oSetup, m_TMPL);
                }	
            }

            return iResult;
        }
        #region "Search-related Public Methods"

        /// <summary>
        /// Initializes the View
        /// </summary>
        /// <param name="iKey">Project Inspection Key</param>
        /// <returns>The result of the process.</returns>
        public Result InitView(int iKey, bool bOpenInWindow)
        {
            Result result;
           
            result = Result.Success;

            // When no template setup is stored, no view is opened and Success is still returned.
            ITemplateSetup oSetup = (ITemplateSetup)CompList.GetByID(m_TMPL);

            if (oSetup != null)
            {
                DBOperativeCollection oWheres = new DBOperativeCollection();
                // The search starts limited to one project application, and to inspections whose
                // result code is a single space.
                oWheres.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.ProjectApplication.ProjectApplicationKey", ComparisonOperator.eEquals, iKey));

                oWheres.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.InspectionResult.Code", ComparisonOperator.eEquals, " "));

                // A user whose employee ID is a single space gets no assignee filter. Any other
                // user sees only inspections assigned to them.
                if (CurrentUser.Employee.EmployeeID != " ")
                {
                    oWheres.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.eEquals, CurrentUser.Employee.EmployeeID.ToString()));
                }

                if (oSetup.PropertyOption == ApplicationSiteOption.eApplicationLocationUsed)
                {
                    result = InitView(bOpenInWindow, true,  PagePath + "/ProjInspectionScheduleSearchParcel.ascx", oWheres);
                }
                else
                {
                    result = InitView(bOpenInWindow, true,  PagePath + "/ProjInspectionScheduleSearch.ascx", oWheres);
                }
            }

            return result;
        }

        /// <summary>
        /// Initializes the view.
        /// </summary>
        /// <returns>The result of the process.</returns>
        public override Result InitView()
        {
            Result result;

            result = Result.Success;

            ITemplateSetup oSetup = (ITemplateSetup)CompList.GetByID(m_TMPL);

            if (oSetup != null)
            {
                // The parcel layout is used only when the application location option is set.
                if (oSetup.PropertyOption == ApplicationSiteOption.eApplicationLocationUsed)
                {
                    result = base.InitView(false, PagePath + "/ProjInspectionScheduleSearchParcel.ascx");
                }
                else
                {
                    result = base.InitView(false, PagePath + "/ProjInspectionScheduleSearch.ascx");
                }
            }

            return result;
        }

        /// <summary>
        /// Perform the search.
        /// </summary>
        /// <returns>The result of the search.</returns>
        public override Result PerformSearch()
        {
            Result result;
            string ctrlKey;
            bool blnBoolean;
            DBOperativeCollection whereOps;
            DBOperativeCollection c1;

            result = Result.Success;
            ctrlKey = null;
            blnBoolean = false;

            whereOps = new DBOperativeCollection();
            c1 = new DBOperativeCollection();

            // The nested group is joined with OR, so a row passes when its result code is null,
            // empty or a single space. All these forms count as having no result.
            c1.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.InspectionResult.Code", ComparisonOperator.eIsNull));
            c1.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.InspectionResult.Code", ComparisonOperator.eIsNull, "null"));
            c1.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.InspectionResult.Code", ComparisonOperator.eEquals, ""));
            c1.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.InspectionResult.Code", ComparisonOperator.eEquals, " "));

            // This group is always added, so whereOps holds at least one entry when the count is
            // checked below.
            whereOps.Add(new IDOpNestCollection(c1, Concatinator.eOr, Concatinator.eEnd));

            IDictionaryEnumerator obj1 = VContext.ControlValues.GetEnumerator();
            if (obj1 != null)
            {
                while (obj1.MoveNext())
                {
                    // Control keys carry a decorated prefix, so they are matched by suffix.
                    ctrlKey = obj1.Key.ToString();

                    if (ctrlKey.EndsWith("cbUnscheduledOnly"))
                    {
                        // The value is cast straight to bool, so a non-bool value throws
                        // InvalidCastException. An unchecked box adds no condition.
                        blnBoolean = (bool)obj1.Value;

                        if (blnBoolean)
                        {
                            whereOps.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.IsScheduled", ComparisonOperator.eEquals, "N"));
                        }
                    }
                    else if (ctrlKey.EndsWith("cbUnassignedOnly"))
                    {
                        blnBoolean = (bool)obj1.Value;
                        if (blnBoolean)
                        {
                            whereOps.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.IsAssigned", ComparisonOperator.eEquals, "N"));
                        }
                    }
                }
            }

            if (whereOps.Count > 0)
            {
                result = PerformSearchAddingWhereOps(whereOps);
            }
            else 
            {
                result = base.PerformSearch();
            }

            return result;
        }
        #endregion

        #region "User Internface-Related"
        /// <summary>
        /// Loads the grid with data.
        /// </summary>
        /// <param name="table">Data Table with Grid Data</param>
        /// <param name="gridState">Grid State to Load Into.</param>
        /// <returns>The result of the process.</returns>
        protected override Result LoadGridData(DataTablePager table, GridState gridState)
        {
            Result iResult;

            // Rows are filtered before the base load, so the grid never shows inspections the user
            // may not schedule. Results from both steps are combined.
            iResult = Result.Success;

            //remove types with no access
            iResult = iResult + RemoveTypesWithoutAccess(ref table);

            //load the grid
            iResult = iResult + base.LoadGridData(table, gridState);

            return iResult;
        }

        /// <summary>
        /// remove stale search criteria.
        /// </summary>
        protected override void CleanUpStateSettings()
        {	
            base.CleanUpStateSettings();

            // Drops any pending popup source, so a later popup close cannot write into a control
            // from a stale search.
            VContext.Session.Remove(SessionPopupSource);
        }

        /// <summary>
        /// Event call back when project inspection result applet closed.
        /// </summary>
        /// <returns>result of act.</returns>
        public Result ProjInspectionScheduleClosed(params object[] info)
        {
            // Selections are cleared before searching again, so rows just scheduled are not sent
            // to scheduling a second time.
            GridState oState = GetControlValueContaining("gProjInspections") as GridState;
            if (oState != null)
            {
                oState.ClearSelections();
            }

            return PerformSearch();			
        }

        /// <summary>
        /// Runs the schedule inspection applet.
        /// </summary>
        /// <returns>The result of the process.</returns>
        public Result OnScheduleInspection()
        {
            Result result;
            ArrayList arrPrimaryKeys;
            result = Result.Success;
            arrPrimaryKeys = null;

            arrPrimaryKeys = GetSelectedInspections();
            
            // Nothing is opened without a selection; the user is told to pick at least one row
            // instead.
            if (arrPrimaryKeys != null && arrPrimaryKeys.Count > 0)
            {
                CallChildApplet("Welririx.CDR.Project.ProjInspectionScheduleApplet", new EventDelegate(ProjInspectionScheduleClosed), arrPrimaryKeys);
            }
            else
            {
                //message says that at least one item must be selected
                string message = LoadLocalString("GridEntryMustBeSelected");

                OpenMessageBox(message);
            }
            return result;
        }

        // Provides the list of prime keys in the GIS control
        public Result OnScheduleInspectionFromMapDrawer(ComponentList complist)
        {
            Result result = Result.Success;
            ArrayList arrPrimaryKeys = null;

            // Keys come from the components passed in rather than the grid selection, so no empty
            // check is made here.
            arrPrimaryKeys = GetInspectionKeys(complist);

            CallChildApplet("Welririx.CDR.Project.ProjInspectionScheduleApplet", new EventDelegate(ProjInspectionScheduleClosed), arrPrimaryKeys);

            return result;
        }
        
        // Provides the list of prime keys in the GIS control
        public Result OnScheduleInspectionFromGIS(ComponentList complist)
        {
            ArrayList arrPrimaryKeys = GetInspectionKeys(complist);

            // No close callback is registered, so the grid is neither cleared nor refreshed after
            // scheduling from here.
            return CallChildApplet("Welririx.CDR.Project.ProjInspectionScheduleApplet", null, arrPrimaryKeys);
        }
        #endregion

        #region "Helper Methods"

        /// <summary>
        /// Gets the primary keys selected in the grid
        /// </summary>
        /// <returns>List of selected project inspection keys.</returns>
        private ArrayList GetSelectedInspections()
        {
            ArrayList arrSelectedKeys;
            string controlName;
            GridState oGridState;
            arrSelectedKeys = null;
            controlName = "";

            //first find the control
            foreach (DictionaryEntry colContent in VContext.ControlValues)
            {
                // Suffix match on the decorated control key; the first match wins.
                if (colContent.Key.ToString().EndsWith("gProjInspections"))
                {
                    controlName = colContent.Key.ToString();
                    break;
                }
            }

            if (controlName != null)
            {
                //find the results
                oGridState = GetControlValue(controlName) as GridState;

                if (oGridState != null)
                {
                    // must check that number of selected rows more than 0
                    if (oGridState.SelectedRows.Count > 0)
                    {
                        // The list stays null when no grid state or no selected rows are found.
                        // The caller treats null and empty alike.
                        arrSelectedKeys = new ArrayList(oGridState.SelectedRows.Count);

                        //go through the grid and find the selected stuff
                        //could potentially copy the whole grid state, but this may be just as quick if not less code instensive and grids can be big

                        foreach (GridState.GridRow oRow in oGridState.SelectedRows)
                        {
                            foreach (GridState.GridCell oCol in oRow.Cells)
                            {
                                if (oCol.Column.ID != null)
                                {
                                    // Only the cell bound to Inspection.InspectionKey is read in
                                    // each row, and the inner loop stops there. int.Parse throws
                                    // FormatException on a non-numeric value.
                                    if (oCol.Column.Bind.CompareTo("Inspection.InspectionKey") == 0)
                                    {
                                        arrSelectedKeys.Add(int.Parse(oCol.Value.ToString()));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return arrSelectedKeys;
        }

        // Creates a collection for the prime keys
        private ArrayList GetInspectionKeys(ComponentList complist)
        {
            // complist is read without a null check, and each entry value must be an IComponent.
            ArrayList arrPrimaryKeys = new ArrayList(complist.Count);
            
            foreach (DictionaryEntry entry in complist)
            {
                IComponent comp = (IComponent) entry.Value;
                arrPrimaryKeys.Add(comp.PrimaryKey);
            }

            return arrPrimaryKeys;
        }

        /// <summary>
        /// Pops up the project applications popup applet.
        /// </summary>
        /// <returns>The result of the operation.</returns>
        public Result ProjApplicationsPopup()
        {
            Result oResult;
            object[] arrDetails;

            oResult = Result.Success;

            arrDetails = new object[1];
            // A single true flag is passed to the popup applet as its detail argument.
            arrDetails[0] = true;
            // Stores the ID of the control that opened the popup, so PopupClosed knows where to
            // write the chosen key.
            VContext.Session[SessionPopupSource] = VContext.SourceID; //this session level variable is removed at clean up state or closing of event
           
            oResult = CallChildApplet("Welririx.CDR.Project.ProjApplicationsPopupApplet", new EventDelegate(PopupClosed), arrDetails);

            return oResult;
        }

        /// <summary>
        /// Http Context callback when project applications popup applet is closed.
        /// </summary>
        /// <param name="info">Selected grid state.</param>
        /// <returns>The result of the process.</returns>
        public Result PopupClosed(params object[] info)
        {
            Result result;
            GridState oState;
            string ctrlName;

            result = Result.Success;

            if (info != null)
            {
                if (info.Length > 0)
                {
                    // The value is written only when a grid state comes back and the source is
                    // still in session. The source is removed before writing, so it is used once.
                    if ((info[0] is GridState) && VContext.Session[SessionPopupSource] != null)
                    {
                        ctrlName = (string)VContext.Session[SessionPopupSource];
                        VContext.Session.Remove(SessionPopupSource);
                        oState = info[0] as GridState;
                        // A popup closed with no selection leaves the control unchanged but still
                        // uses up the stored source.
                        if (oState.SelectedKey != null)
                        {
                            result = SetControlValue(ctrlName, Converter.CastToString((oState.SelectedKey)));
                        }
                    }
                }
            }

            return result;
        }
        #region "Inspection App Type Popup"

        /// <summary>
        /// Open the inspection app type popup.
        /// </summary>
        /// <returns>The result of the process.</returns>
        public Result ShowInspectionAppTypePopup()
        {
            return OpenCustomSearchWindow(new EventDelegate(InspectionAppTypePopupClosed), true, true, PagePath + "/ProjInspectionAppTypePopup.ascx");
        }

        /// <summary>
        /// Handles the closing of the inspection app type search dialog, attaches the type back to the control.
        /// </summary>
        /// <param name="info">Parameters passed back from the seach dialog.</param>
        /// <returns>The result of the process.</returns>
        public Result InspectionAppTypePopupClosed(params object[] info)
        {
            GridState grdState;
            string strField;
            int nCol;

            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                grdState = info[0] as GridState;
                strField = "InspectionType.Code";
                if (grdState.SelectedKey != null && strField != null && grdState.SelectedRows.Count > 0)
                {
                    int nColCount;
                    nCol = 0;
                    nColCount = grdState.Columns.Count;
                    // Finds the index of the column bound to the type code. The cell at that index
                    // in the first selected row is the value written back.
                    for (nCol = 0; nCol < nColCount; nCol++)
                    {
                        if (grdState.Columns[nCol].Bind == strField)
                        {
                            break;
                        }
                    }
                    IDictionaryEnumerator ieControl;
                    ieControl = VContext.ControlValues.GetEnumerator();
                    while (ieControl.MoveNext())
                    {
                        // Matched by substring; the first control key containing ebInspType
                        // receives the code.
                        if (ieControl.Key.ToString().IndexOf("ebInspType") != -1)
                        {
                            //Set the value into the control
                            return SetControlValue(ieControl.Key.ToString(), Converter.CastToString(grdState.SelectedRows[0].Cells[nCol].Value));
                        }
                    }
                }
            }
            // NoDataFound is returned when nothing was selected or no matching control exists.
            return Result.NoDataFound;
        }

        #endregion
        /// <summary>
        /// Removes all applicaiton types from the grid where the current user does not have the correct access rights.
        /// </summary>
        /// <param name="table">The table to modify.</param>
        /// <returns>The result of the process.</returns>
        private Result RemoveTypesWithoutAccess(ref DataTablePager table)
        {
            Result result;
            ArrayList colRemoveList;
            string strDBApplType;
            string strApplicationType;
            string strDBPrjAppStatusCode;
            result = Result.Success;

            colRemoveList = new ArrayList();

            //Remove app types the current user does not have access rights for
            foreach (DataRow oRow in table.Rows)
            {
                // INSPTYPE and APTYPE are cast to string, so a DBNull value throws
                // InvalidCastException. PROJAPPLICATIONSTATUS uses ToString, so DBNull becomes an
                // empty string.
                strDBApplType = (string)oRow["INSPTYPE"];
                strApplicationType = (string)oRow["APTYPE"];
                strDBPrjAppStatusCode = oRow["PROJAPPLICATIONSTATUS"].ToString();

                // The schedule right is checked for this pair of application type and inspection
                // type, together with the status right for the application status code.
                if (!CurrentUser.HaveAccRight("CDR/Project/Application Types/" + strApplicationType + "/Inspection/" + strDBApplType + "/Schedule Inspections/Schedule Inspections" 
                    , "CDR/Project/Status Codes/Inspection/Schedule Inspections/Status/" + strDBPrjAppStatusCode))
                {
                    // Rows are collected first and removed after the loop, because removing from a
                    // DataRowCollection during foreach throws.
                    colRemoveList.Add(oRow);
                }
            }

            foreach (DataRow oRow in colRemoveList)
            {
                table.Rows.Remove(oRow);
            }

            return result;
        }
        #endregion
    }
}
