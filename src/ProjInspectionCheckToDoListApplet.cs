/*
 * Applet that supplies a to-do list of inspections assigned to an employee that have no recorded
 * result. ReturnDataTable builds the query from a column list, address columns, filters and a
 * schema joined across the inspection, application, application type, address and inspection type.
 * It then selects everything into one paged table. InitializeToDoListGrid defines the grid columns
 * and loads that table, and UpdateToDoListGrid refills a grid state. ReloadInspection reloads for
 * the chosen inspector into either the live grid or its saved state. The grid id and the inspector
 * id pass between calls through applet state, and "Record Results" opens a child applet that
 * triggers a reload when it closes.
 */
using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.AccessControl;
using Welririx.Core.Exceptions;
using Welririx.Core.Log;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Utilities;
using Welririx.Core.Job;
using System.Collections.Specialized;
using Welririx.Core.Data.Paging;
using System.Web.UI.WebControls;
using Welririx.Resources;
using Welririx.Property;

namespace Welririx.CDR.Project
{
    public class ProjInspectionCheckToDoListApplet : VisualApplet, IToDoList
    {
        /// <summary>
        /// CompList ID for the inspection created in SetDefaultValues.
        /// </summary>
        private const String m_INSP = "Inspection";
        /// <summary>
        /// State key for the displayed grid id that SetToDoListGridId stores;
        /// LoadNotResolvedInspection reads it back through m_DispGridId.
        /// </summary>
        private const String m_INSP_GRID_ID = "gProjInspections";

        private String m_DispGridId
        {
            get
            {
                // Yields null when nothing was saved, because the cast uses as.
                return this.GetStateValue(m_INSP_GRID_ID) as String;
            }

            set
            {
                this.SaveStateValue(m_INSP_GRID_ID, value);
            }
        }

        #region overriden from base
        /// <summary>
        /// Set the default values for the applet's fields.
        /// </summary>
        /// <returns></returns>
        protected override Result SetDefaultValues()
        {
            Result rs = Result.Success;
            try
            {
                rs = base.SetDefaultValues();

                if (rs.IsSuccess)
                {
                    // Existing components are cleared before a fresh inspection is added, so only
                    // one entry exists under m_INSP.
                    rs = CompList.Clear();
                    if (rs.IsSuccess)
                    {
                        IInspection oInspection = (IInspection)ServerApplication.NewComponent("Welririx.CDR.Project.Inspection", null, CurrentUser);
                        if (oInspection != null)
                        {
                            // The new inspection defaults to being assigned to the signed-in
                            // user's employee.
                            oInspection.AssignedTo.EmployeeID = CurrentUser.Employee.EmployeeID;
                            CompList.Add(oInspection, m_INSP);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return rs;

        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Clears the state keys this applet saves, together with "CurrentPage".
            this.ClearStateValue(m_INSP_GRID_ID);
            this.ClearStateValue("CurrentPage");
            this.ClearStateValue("InspectorID");
            this.ClearStateValue("GridID");
        }

        #endregion overriden from base

        #region IToDoList Members

        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {
            // Registers a single page entry that binds ProjInspectionCheckToDoList.aspx to the
            // inspection component ID.
            BusObjColl = new BusObjPageCollection();
            BusObjPageItem bb = new BusObjPageItem("ProjInspectionCheckToDoList.aspx",
                                                    "Welririx.CDR.Project",
                                                    m_INSP);
            BusObjColl.Add(bb);
            return Result.Success;
        }

        public Result InitView(object key)
        {
            // No per-key setup is done; any key returns Success.
            return Result.Success;
        }

        public Result UpdateToDoListGrid(string gridId, GridState gstate, 
                                         IAccessUser user, StringDictionary parameters)
        {

            DataTablePager dt = null;

            // Data is fetched for the user passed in, not for the inspector saved in state, and
            // Success is returned whatever the query result.
            ReturnDataTable(user.Employee.EmployeeID, out dt);

            if (gstate != null)
            {
                // A null gstate skips loading; otherwise the table is added with false passed
                // through to AddData.
                gstate.AddData(dt, false);
            }

            return Result.Success;

        }

        public Result SetToDoListGridId(string gridId)
        {
            m_DispGridId = gridId;
            return Result.Success;
        }

        public Result InitializeToDoListGrid(Grid grid, IAccessUser user, StringDictionary parameters)
        {
            Grid g = (Grid)grid;
            g.Columns.Clear();
            g.UseBindForId = true;
            g.MultiSelect = false;
            // Rows sort by the scheduled date, whose column is added below under the same
            // SCHEDDTTM name.
            g.SortColumn = "SCHEDDTTM";

            // The grid id is saved so LoadDataTableToGridState can find this grid when no
            // displayed grid id has been set.
            this.SaveStateValue("GridID", grid.ID);

            // save the inspector Id to state
            String EmployeeID = user.Employee.EmployeeID;
            this.SaveStateValue("InspectorID", EmployeeID);

            DataTablePager searchResultTable = null;
            ReturnDataTable(user.Employee.EmployeeID, out searchResultTable);

            GridColumn column;
            // Inspection key
            column = new GridColumn("APPROJINSPKEY", "Inspection #", "Inspection.InspectionKey");
            column.DataType = Welririx.UI.Web.Controls.DataType.String;
            column.ZoomColumn = ("APPROJINSPKEY");
            column.DecimalPlaces = (short)0;
            column.Moniker = "Welririx.CDR.Project.Inspection";
            column.Zoom = "Welririx.CDR.Project.ProjInspectionViewerApplet";
            g.Columns.Add(column);

            // Location
            column = new GridColumn("ADDRKEY", "Address", "Inspection.ProjectApplication.Address");
            // The address column is rendered by the address columns applet in compact mode, which
            // matches the address fields that ReturnDataTable adds through GetSearchParams.
            column.SourceMoniker = "Welririx.Property.AddressColumnsApplet";
            column.SourceMode = "Compact";
            column.Moniker = "Welririx.CDR.Project.Inspection";
            g.Columns.Add(column);
                
            column = new GridColumn("LOC", "Location", "Inspection.Location");
                column.Moniker = "Welririx.CDR.Project.Inspection";
                g.Columns.Add(column);
                
            column = new GridColumn("INSPTYPE", "Inspection Type", "Inspection.InspectionType.Code");
                column.Moniker = "Welririx.CDR.Project.Inspection";
                g.Columns.Add(column);
                
            column = new GridColumn("TYPENO", "Inspection Type #", "Inspection.InspectionTypeNumber");
                column.Moniker = "Welririx.CDR.Project.Inspection";
                g.Columns.Add(column);

            // scheduled date
            column = new GridColumn("SCHEDDTTM", "Scheduled On", "Inspection.ScheduledDateTime");
            column.Moniker = "Welririx.CDR.Project.Inspection";
            g.Columns.Add(column);
                
            column = new GridColumn("APNO", "A/P #", "Inspection.ProjectApplication.ApplicationNumber");
                // Zooming on the application number opens the application viewer using the value
                // of the hidden APPROJKEY column.
                column.ZoomColumn = ("APPROJKEY");
                column.Zoom = "Welririx.CDR.Project.ProjApplicationViewerApplet";
                column.Moniker = "Welririx.CDR.Project.Inspection";
                column.Width = 100;
                g.Columns.Add(column);
                
            column = new GridColumn("APTYPE", "Application Type", "Inspection.ProjectApplication.ApplicationType.ApplicationType");
                column.Moniker = "Welririx.CDR.Project.Inspection";
                g.Columns.Add(column);

            column = new GridColumn("APPROJKEY", "", "Inspection.ProjectApplication.ProjectApplicationKey");
                // Kept in the data but never shown, so the A/P # zoom has a key to use.
                column.HideAlways = true;
                column.Moniker = "Welririx.CDR.Project.Inspection";
                g.Columns.Add(column);

            // Selection keys come from APPROJINSPKEY, which OnRecordResult later reads as an int.
            g.KeyColumn = ("APPROJINSPKEY");

            g.AddData(searchResultTable);

            return Result.Success;
        }

        public Result PopulateToDoListActionCommands(MenuCommandCollection commands)
        {
            // The handler name must match OnRecordResult below, which receives the grid id.
            commands.Add(new MenuCommand("Record Results", "OnRecordResult"));
            return Result.Success;
        }

        public Result OnRecordResult(String sGridId)
        {
            Result rs = Result.Success;

            GridState rsltsGrid = GetControlValue(sGridId) as GridState;
            int iKey = 0;
            object key = rsltsGrid.SelectedKey;
            if (key != null)
            {
                // The key must be a boxed int; with no selection, iKey stays 0.
                iKey = (int)key;
            }

            // Only keys above 1 open the record-results child, so 0 (no selection) and 1 return
            // Success without action. When that applet closes, ReloadInspection2 refreshes the
            // list.
            if (iKey > 1)
            {
                rs = CallChildApplet(ApplicationComponents.ProjInspectionRecordResultApplet,
                                     new EventDelegate(this.ReloadInspection2), iKey);
            }

            return rs;
        }
        public Result OnValidate()
        {
            //some additional validation goes here if any...
            //for now return success result always indicating that task can be executed
            return Result.Success;
        }

        #endregion IToDoList Members

        #region Handlers
        public Result ReloadInspection()
        {
            Result rs = Result.Success;
            try
            {
                // Uses the inspector entered in ebInspector; if none is entered,
                // LoadNotResolvedInspection falls back to the current user's employee.
                Object sInspector = GetControlValue("ebInspector");
                String sIspectorId = null;
                if (sInspector != null)
                {
                    sIspectorId = sInspector.ToString();
                }

                rs = LoadNotResolvedInspection(sIspectorId);
            }
            catch (Exception objErr)
            {
                OpenErrorBox(objErr);
            }
            return rs;
        }

        /// <summary>
        /// Adapter with the params signature that EventDelegate needs; the arguments are ignored.
        /// </summary>
        public Result ReloadInspection2(params object[] obj)
        {
            return ReloadInspection();
        }

        public Result InspectorPopupSearch()
        {
            // Opens the inspector popup with the employee component and id; SystemPopupClosed
            // handles its close.
            return CallChildApplet(ApplicationComponents.InspectorPopupApplet,
                                   new EventDelegate(SystemPopupClosed),
                                   true, true, SharedComponents.Employee, SharedComponents.EmployeeId);
        }
        #endregion


        #region Private Methods

        private Result LoadNotResolvedInspection(String sEmployeeID)
        {
            Result res = Result.Success;
            try
            {
                // InViewPage picks the target: the live grid control when the page is being
                // rendered, otherwise the grid's saved state.
                bool bInViewPage = this.InViewPage;
                DataTablePager dt = null;

                if (sEmployeeID == null)
                {
                    sEmployeeID = this.CurrentUser.Employee.EmployeeID;
                }

                res = ReturnDataTable(sEmployeeID, out dt);

                if (res.IsSuccess)
                {
                    if (bInViewPage)
                    {
                        res = LoadDataTableToGrid(dt, m_DispGridId);
                    }
                    else
                    {
                        res = LoadDataTableToGridState(dt, m_DispGridId);
                    }
                }
            }
            catch (Exception objErr)
            {
                OpenErrorBox(objErr);
            }

            return res;

        }
        /// <summary>
        /// Loads the specified DataTable into the grid view.
        /// </summary>
        /// <param name="table">
        /// The DataTable with the results of the search
        /// </param>
        private Result LoadDataTableToGrid(DataTablePager table, String sGridName)
        {
            Result rs = Result.Success;
            try
            {
                // When FindControl finds nothing, the null grid leads to an INVALID_TABLE_OR_GRID
                // error result below.
                Grid grid = (Grid)this.FindControl(sGridName);

                if (table != null && grid != null)
                {
                    rs = grid.AddData(table);
                }
                else
                {
                    rs = new Result((long)BaseErrors.INVALID_TABLE_OR_GRID, ResultSeverity.Error,
                                    "Invalid data table or grid found while loading search results.");
                }
            }
            catch (Exception objErr)
            {
                OpenErrorBox(objErr);

            }
            return rs;
        }

        private Result LoadDataTableToGridState(DataTablePager table, String sGridName)
        {
            Result rs = Result.Success;
            try
            {
                // When no displayed grid id was set, falls back to the grid id saved by
                // InitializeToDoListGrid.
                if (sGridName == null)
                {
                    sGridName = (String)this.GetStateValue("GridID");
                }

                GridState grid = GetControlValue(sGridName) as GridState;

                // A table and a grid state are both required; without either, an
                // INVALID_TABLE_OR_GRID error result is returned instead of an exception.
                if (table != null && grid != null)
                {
                    rs = grid.AddData(table);
                }
                else
                {
                    rs = new Result((long)BaseErrors.INVALID_TABLE_OR_GRID, ResultSeverity.Error,
                                    "Invalid data table or grid found while loading search results.");
                }
            }
            catch (Exception objErr)
            {
                OpenErrorBox(objErr);

            }
            return rs;
        }
        private Result ReturnDataTable(String sEmployeeID, out DataTablePager dt)
        {
            Result rs = Result.Success;
            // dt stays null on every failure path, including a caught exception.
            dt = null;

            try
            {
                // These property paths become the result columns that the grid columns bind to.
                DBOperativeCollection dbPropColl = new DBOperativeCollection();

                dbPropColl.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.InspectionKey"));
                dbPropColl.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.InspectionType.Code"));
                dbPropColl.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.InspectionTypeNumber"));
                dbPropColl.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.ProjectApplication.ApplicationNumber"));
                dbPropColl.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.ProjectApplication.ApplicationType.ApplicationType"));
                dbPropColl.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.ScheduledDateTime"));
                dbPropColl.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.Location"));
                dbPropColl.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.ProjectApplication.ProjectApplicationKey"));


                IAddress mAddress = (IAddress)ServerApplication.NewComponent("Welririx.Property.Address", null, this.CurrentUser);
                // Lets the address component add its own address columns to dbPropColl for the
                // application's address.
                rs = mAddress.GetSearchParams("CDR.Project",
                                               "Inspection.ProjectApplication.Address",
                                                dbPropColl,
                                                null,
                                                null,
                                                false,
                                                false 
                                              );

                // Filters: inspections assigned to the given employee whose InspectionResult
                // equals a single space.
                DBOperativeCollection dbOpsColl = new DBOperativeCollection();
                dbOpsColl.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.AssignedTo",
                                                        ComparisonOperator.Equal, sEmployeeID));

                dbOpsColl.Add(new IDOperativeByCommonID("CDR.Project", "Inspection.InspectionResult",
                                                        ComparisonOperator.Equal, " "));

                DBOperativeCollection inspDateColl = new DBOperativeCollection();
                // The two expiry tests are nested as one group using the And and Or concatenators,
                // so an inspection matches when its application expires today or later, or has no
                // expiry date.
                inspDateColl.Add<IInspection>(x => x.ProjectApplication.ExpireDateTime >= ServerApplication.GetDateToday());
                inspDateColl.Add<IInspection>(x => x.ProjectApplication.ExpireDateTime == null);

                dbOpsColl.Add(new IDOpNestCollection(inspDateColl, Concatinator.And, Concatinator.Or));

                //Create appropriate data source
                DataSource dbsData = new DataSource();
                if (dbsData != null)
                {
                    //Generate appropriate schema 
                    SchemaLoader loader = ServerApplication.GetSchemaLoader(CurrentUser.GetProvider());
                    CDBSchema dbsSchema = null;
                    // The schema starts from the project application and adds its type, its
                    // address and the inspection type; any failing step returns its result at once
                    // with dt still null.
                    rs = loader.GenerateSchemaByCommonID("CDR.Project", "Inspection.ProjectApplication", ref dbsSchema);
                    if (! rs.IsSuccess)
                        return rs;
                    // additional tables or fields can be added
                    rs = loader.AddToSchemaByCommonID("CDR.Project", "Inspection.ProjectApplication.ApplicationType", ref dbsSchema);
                    if (! rs.IsSuccess)
                        return rs;

                    rs = mAddress.AddTablesToSchema(loader, "CDR.Project", "Inspection.ProjectApplication.Address", ref dbsSchema);
                    if (!rs.IsSuccess)
                        return rs;
                    
                    rs = loader.AddToSchemaByCommonID("CDR.Project", "Inspection.InspectionType", ref dbsSchema);
                    if (!rs.IsSuccess)
                        return rs;
                    rs = dbsData.Init(dbsSchema, CurrentUser.GetProvider());

                    //Select based on the search criteria
                    if (rs.IsSuccess)
                    {
                        DataSetPager dataSet = null;
                        // Runs the select with the column list and filters and no third argument,
                        // then takes the first table of the returned set.
                        rs = dbsData.Select_AsSingleTable(dbPropColl, dbOpsColl, null, ref dataSet);

                        if (rs.IsSuccess)
                        {
                            dt = dataSet.Tables[0] as DataTablePager;
                        }
                    }
                }
            }
            catch (Exception objErr)
            {
                OpenErrorBox(objErr);
            }

            return rs;
        }
        #endregion
    }
}
