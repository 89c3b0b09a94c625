/*
 * Shows a modal popup that lists inspection detail types in a grid and returns the chosen type's
 * class name, split into namespace and class, along with its key. SetDefaultValues registers the
 * detail type component under m_DETAIL. InitView(key) writes the inspection type key onto that
 * component and opens the modal page. InitialLoad, when it runs, queries the detail types into the
 * grid and disables the Select button; OnRowSelected then toggles the button and OnGridSelected
 * closes the window with three return values. RestrictResults and SelectBtnDisabled live in applet
 * state, so RestrictResults must be stored before the grid loads for access filtering to apply.
 */
namespace Welririx.CDR.Project {
    using System;
    using System.Collections;
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.Core.Data.Paging;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.Common;


    public class ProjInspectionDetailsPopupApplet : ChildVisualApplet {

        /// <summary>
        /// Title shown on the modal window opened by every InitView overload.
        /// </summary>
        private const string POPUPTITLE = "Inspection Detail Types";

        /// <summary>
        /// ID under which the detail type component is registered in CompList and fetched again; it
        /// is also the base table name given to the query builder.
        /// </summary>
        private const string m_DETAIL = "InspectionDetailType";        
        /// <summary>
        /// Moniker paired with m_DETAIL when the component is added to CompList.
        /// </summary>
        private const string InspectionDetailTypeMoniker = "Welririx.CDR.Project.InspectionDetailType";

        private const string NavigationBarID = "PageNavBar";
        /// <summary>
        /// Target of CmdSetInternalButtonDisabled, which enables or disables the navigation bar's
        /// Select button.
        /// </summary>
        private const string NavigationBarSelectButtonID = "NavBarSelectButton";
        
        /// <summary>
        /// Used to read the grid's posted state and, when that is null, to find the Grid control
        /// itself.
        /// </summary>
        private const string InspectionDetailTypeGridID = "InspectionDetailTypeGrid";
		public ProjInspectionDetailsPopupApplet() { }
        protected override string PageUrl {
            get {
                return base.PagePath + "/ProjInspectionDetailsPopup.aspx";
            }
        }

        /// <summary>
        /// A missing state value reads as false. When true, LoadInspectionDetailType runs a second
        /// query that drops rows the current user cannot add.
        /// </summary>
        protected bool RestrictResults {
            get {
                return this.GetStateValue("RestrictResults") != null && (bool)this.GetStateValue("RestrictResults");
            }
            set {
                this.SaveStateValue("RestrictResults", value);
            }
        }

        /// <summary>
        /// Records the disabled state last sent to the Select button; a missing value reads as
        /// false.
        /// </summary>
        protected bool SelectBtnDisabled {
            get {
                return this.GetStateValue("SelectBtnDisabled") == null ? false : (bool)this.GetStateValue("SelectBtnDisabled");
            }
            set {
                this.SaveStateValue("SelectBtnDisabled", value);
            }
        }
        
        /// <summary>
        /// The detail type component is added only when the base defaults succeed; a failed base
        /// result is returned as is.
        /// </summary>
        protected override Result SetDefaultValues() {
            Result result = base.SetDefaultValues();
            if (result.IsSuccess) {
                this.CompList.Add(InspectionDetailTypeMoniker, m_DETAIL);
            }
            return result;
        }

        /// <summary>
        /// Clearing both flags makes the next use of the applet read them as false again.
        /// </summary>
        protected override void CleanUpStateSettings() {
            base.CleanUpStateSettings();

            ClearStateValue("RestrictResults");
            ClearStateValue("SelectBtnDisabled");
        }

        #region Initial Methods
        /// <summary>
        /// Opens a 625 by 296 popup without touching the component; an exception is shown in an
        /// error box and the returned result stays Success.
        /// </summary>
        public override Result InitView() {
            Result result = Result.Success;
            try {
                result = base.OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
            } catch (Exception e) {
                base.OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// The key must be a boxed int, or the cast throws and the error box is shown instead of
        /// the popup. If no component is registered, the window still opens with no key set.
        /// </summary>
        public override Result InitView(object key) {
            Result result = Result.Success;
            try {
            	IInspectionDetailType detailType = (IInspectionDetailType)base.CompList.GetByID(m_DETAIL);
            	
                IInspectionDetailType inspectionDetailType = (IInspectionDetailType)this.CompList.GetByID(m_DETAIL);
                if (inspectionDetailType != null) {
                    inspectionDetailType.InspectionType.InspectionTypeKey = (int)key;
                }

                result = base.OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
            } catch (Exception e) {
                base.OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// The flag is saved before delegating so it is already in state when the grid is loaded.
        /// </summary>
        public Result InitView(object key, bool restrictResults) {
            RestrictResults = restrictResults;
            return InitView(key);
        }

        /// <summary>
        /// The += operator accumulates each step's outcome into one Result, so a failure in the
        /// base load or in the query carries through to the caller.
        /// </summary>
        protected override Result InitialLoad() {
            Result result = Result.Success;
            result += base.InitialLoad();

            IInspectionDetailType DetailActivity = (IInspectionDetailType)this.CompList.GetByID(m_DETAIL);
            if (DetailActivity != null) {
                result += LoadInspectionDetailType(DetailActivity);
            }

            // No row is selected right after loading, so Select starts disabled; OnRowSelected
            // enables it once a row is picked.
            if (result.IsSuccess) {
                SelectBtnDisabled = true;
                result += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, true));
            }
            return result;
        }
        #endregion
        
        /// <summary>
        /// With one selected row the count is 1, so selectDisabled is false and the button is
        /// enabled; with zero rows it is disabled. If no grid state is found, the button is
        /// enabled.
        /// </summary>
        public Result OnRowSelected() {
            Result result = Result.Success;

            bool selectDisabled = false;
            GridState state = (GridState)base.GetControlValueContaining(InspectionDetailTypeGridID);
            if (state != null) {
                selectDisabled = state.SelectedRows.Count <= 0 ? true : false;
            }
            this.SelectBtnDisabled = selectDisabled;
            result += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, selectDisabled));
            return result;
        }

        public Result OnGridSelected() {
            // Defaults returned when nothing is selected: empty namespace and class name, and key
            // 1.
            object[] returnValues = new object[3];
            returnValues[0] = "";
            returnValues[1] = "";
            returnValues[2] = 1;

            GridState objects = (GridState)base.GetControlValue(InspectionDetailTypeGridID);
            if (objects.SelectedRows.Count > 0) {
                // The name is split at its last dot, e.g. "A.B.C" gives "A.B" and "C"; an empty
                // name keeps the empty defaults but still returns the row's key.
                string className = objects.SelectedRows[0].Cells["InspectionDetailType.ClassName"].Value.ToString();
                if (className.Length > 0) {
                    returnValues[0] = className.Substring(0, className.LastIndexOf("."));
                    returnValues[1] = className.Substring(className.LastIndexOf(".") + 1);
                }
                // SelectedKey replaces the default key of 1.
                returnValues[2] = objects.SelectedKey;
            }

            return base.CloseModalView(returnValues);
        }
        #region Private Methods
        /// <summary>
        /// Loads the inspection detail types into the grid.
        /// </summary>
        /// <param name="inspectionDetailType"></param>
        Result LoadInspectionDetailType(IInspectionDetailType inspectionDetailType) {

            Result result = Result.Success;

            // The query runs against the current user's default data provider.
            SqlBuilder builder = new SqlBuilder(inspectionDetailType.UserInfo.UsersDefaultProvider);
            builder.InitializeQuery();

            DBOperativeCollection dbOperativeSqlCollection = new DBOperativeCollection();
            // An application type key above 1, e.g. 3, limits the list to detail types of
            // application type 3; a key of 1 or less filters on ClassName instead.
            if (inspectionDetailType.InspectionType.ApplicationType.ApplicationTypeKey > 1) {
                dbOperativeSqlCollection.Add(new IDOperativeByCommonID("CDR.Project", "InspectionDetailType.InspectionType.ApplicationType", ComparisonOperator.Equals, inspectionDetailType.InspectionType.ApplicationType.ApplicationTypeKey));
            } else {
                dbOperativeSqlCollection.Add(new IDOperativeByCommonID("CDR.Project", "InspectionDetailType.ClassName", Welririx.Core.Data.ComparisonOperator.IsNot, "null"));
            }

            if (dbOperativeSqlCollection.Count > 0) {
                builder.SetAllWhereOperatives(dbOperativeSqlCollection);
            }

            // These tables supply the joined paths that the select columns and filters refer to.
            builder.AddTableToQuery("CDR.Project", m_DETAIL);
            builder.AddTableToQuery("CDR.Project", "InspectionDetailType.InspectionType.ApplicationType");
            builder.AddTableToQuery("CDR.Project", "InspectionDetailType.AddOnConditionFormula");
            builder.AddTableToQuery("CDR.Project", "InspectionDetailType.InspectionType.AddOnProcessState");
            
            builder.AddSelectColumn("CDR.Project", "InspectionDetailType.InspectionDetailTypeKey");
            builder.AddSelectColumn("CDR.Project", "InspectionDetailType.Description");
            builder.AddSelectColumn("CDR.Project", "InspectionDetailType.AddOnConditionFormula.HandlerDisplayName");
            builder.AddSelectColumn("CDR.Project", "InspectionDetailType.DisplayOrder");
            builder.AddSelectColumn("CDR.Project", "InspectionDetailType.PagePath");
            builder.AddSelectColumn("CDR.Project", "InspectionDetailType.ClassName");
            builder.AddSelectColumn("CDR.Project", "InspectionDetailType.AccessItem");
            
            builder.AddOrderBy("CDR.Project", "InspectionDetailType.Description");

            DataSetPager ds;
            result = builder.ExecuteSql(out ds);

            // Walks the first result and collects the key of every row the user may not add.
            if (result.IsSuccess && this.RestrictResults) {
                ArrayList columnsToDelete = new ArrayList();

                DataTablePager dt = ds.Tables[0];
                foreach (DataRow dr in dt.Rows) {
                    // Values are read from the raw result columns rather than from the builder
                    // paths used above.
                    int inspDetailKey = Converter.CastToInt(dr["APPROJINSPDTLTYPEKEY"]);
                    int accessID = base.CurrentUser.GetProvider().GetInt(dr["ACCESSID"]);
                    // Access IDs 0 and 1 are excluded outright, as are IDs whose path cannot be
                    // resolved.
                    if (accessID != 0 && accessID != 1) {
                        string path = "";
                        Result accPathRes = base.CurrentUser.GetAccPath(accessID, ref path);

                        if (accPathRes.IsSuccess) {
                            // Drops the last path segment so "/Add" can be appended, e.g.
                            // "X/Y/View" becomes "X/Y" and is checked as "X/Y/Add".
                            int pos = path.LastIndexOf("/");
                            path = path.Remove(pos, path.Length - pos);

                            //check to see if the user has access to add an inspection of this type
                            if (!base.CurrentUser.HaveAccRight(path + "/Add")) {
                                columnsToDelete.Add(inspDetailKey);
                            }
                        } else {
                            columnsToDelete.Add(inspDetailKey);
                        }

                    } else {
                        columnsToDelete.Add(inspDetailKey);
                    }
                }
                // The collected keys are excluded with a NotInList condition on top of the first
                // filter, and the query is run again.
                if (result.IsSuccess && columnsToDelete.Count > 0) {
                    dbOperativeSqlCollection.Add(new IDOperativeByCommonID("CDR.Project", "InspectionDetailType.InspectionDetailTypeKey", ComparisonOperator.NotInList, columnsToDelete));
                    builder.SetAllWhereOperatives(dbOperativeSqlCollection);
                    // This second run replaces ds, so only the remaining rows reach the grid; when
                    // no key was collected, the first result is used unchanged.
                    result = builder.ExecuteSql(out ds);
                }
            }
            
            if (result.IsSuccess) {
                // Posted grid state takes the data first; otherwise the Grid control found by ID
                // does; if neither exists, nothing is loaded and the result is still success.
                GridState stateControl = (GridState)base.GetControlValue(InspectionDetailTypeGridID);
                // Only the first table of the result is bound.
                if (ds.Tables.Count > 0) {
                    DataTablePager dt = ds.Tables[0];
                    if (stateControl != null) {
                        stateControl.AddData(dt);
                    } else if (stateControl == null) {
                        Grid InspectionDetailTypeGrid;
                        InspectionDetailTypeGrid = (Grid)FindControl(InspectionDetailTypeGridID);
                        if (InspectionDetailTypeGrid != null) {
                            InspectionDetailTypeGrid.AddData(dt);
                        }
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
