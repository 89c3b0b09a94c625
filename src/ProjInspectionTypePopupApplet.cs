#region using statements
using System;
using System.Data;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Text;
using Welririx.Search;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
#endregion
namespace Welririx.CDR.Project
{
    /// <summary>
    /// ProjInspectionTypePopupApplet.
    /// </summary>
    public class ProjInspectionTypePopupApplet : SearchApplet
    {
        /// <summary>
        /// Constants
        /// </summary>
        private const string m_Inspection = "Inspection";

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public ProjInspectionTypePopupApplet()
            : base()
        {
            // The Default Title is used to carry the label of the 
            // default option for a list-search combination popup.
            // When its value is set all search results will be 
            // prefixed by a record with the following text (this 
            // value is used as default if ever the title is not
            // set).
            DefaultTitle = "Inspection Type Popup";
        }
        #endregion
        #region Properties
        /// <summary>
        /// Session variable name for Application Type within which we are restricting inspection types.
        /// This applet is drawn from multiple extensions, stored to session to retrieve later
        /// </summary>
        protected string SessionApplTypeKey
        {
            get
            {
                // Instance-scoped session key for the application type key. Every InitView
                // overload taking a type sets it; InitialLoad, PerformSearch and LoadGridData read
                // it.
                return VContext.InstanceId + "_APPLTYPEKEY";
            }
        }
        /// <summary>
        /// Whether to inspection types for the Application Type.
        /// </summary>
        protected bool RestrictResults
        {
            get
            {
                // A missing state value counts as false.
                if (GetStateValue("RestrictResults") != null && (bool)GetStateValue("RestrictResults"))
                {
                    return true;
                }
                return false;
            }
            set
            {
                SaveStateValue("RestrictResults", value);
            }
        }
        /// <summary>
        /// Whether Application Type key as to be null or a search failure will occur
        /// </summary>
        protected bool MustHaveApplicationType
        {
            get
            {
                if (GetStateValue("MustHaveApplicationType") == null)
                {
                    return false;
                }
                else
                {
                    return (bool)GetStateValue("MustHaveApplicationType");
                }
            }
            set
            {
                SaveStateValue("MustHaveApplicationType", value);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initial loading.
        /// </summary>
        /// <returns>Result of the operation.</returns>
        protected override Result InitialLoad()
        {
            // The session value is unboxed without a check, so it must be stored before this runs;
            // a missing value throws NullReferenceException.
            int nProjApplTypeKey = (int)VContext.Session[SessionApplTypeKey];
            int ApplicationTypeKey = (int)CommonConstants.eProjApplicationTypeKnownKey.eProjApplicationTypeKVLNone;
            GridColumn gridColumn;
            // The application type column is shown only when the type is [None].
            if (nProjApplTypeKey == ApplicationTypeKey)
            {
                gridColumn = (GridColumn)FindControl("gcApplicationType");
                if (gridColumn != null)
                {
                    gridColumn.HideAlways = false;
                }
            }
            return base.InitialLoad();
        }
        /// <summary>
        /// InitView without modal.
        /// </summary>
        /// <returns>Result of the operation.</returns>
        public override Result InitView()
        {
            return base.InitView(true, PagePath + "/ProjInspectionTypePopup.ascx");
        }
        /// <summary>
        /// InitView.
        /// </summary>
        /// <param name="modal">Modal if true.</param>
        /// <returns>Result of the operation.</returns>
        public Result InitView(bool modal)
        {
            return this.InitView(modal, true, PagePath + "/ProjInspectionTypePopup.ascx");
        }
        /// <summary>
        /// InitView.
        /// </summary>
        /// <param name="modal">Modal if true.</param>
        /// <param name="wheres">DBOperativeCollection.</param>
        /// <returns>Result of the operation.</returns>
        public Result InitView(bool modal, DBOperativeCollection wheres)
        {
            return this.InitView(modal, true, PagePath + "/ProjInspectionTypePopup.ascx", wheres);
        }
        /// <summary>
        /// InitView.
        /// </summary>
        /// <param name="modal">Modal if true.</param>
        /// <param name="nProjApplTypeKey">Project Application Type key.</param>
        /// <returns>Result of the operation.</returns>
        public Result InitView(bool modal, int nProjApplTypeKey)
        {
            Result iResult = this.InitView(modal);
            VContext.Session[SessionApplTypeKey] = nProjApplTypeKey;
            return iResult;
        }
        /// <summary>
        /// InitView.
        /// </summary>
        /// <param name="modal">Modal if true.</param>
        /// <param name="nProjApplTypeKey">Project Application Type key.</param>
        /// <param name="nProcessStateKey">Process State key.</param>
        /// <returns>Result of the operation.</returns>
        public Result InitView(bool modal, int nProjApplTypeKey, int nProcessStateKey)
        {
            Result iResult = this.InitView(modal);
            VContext.Session[SessionApplTypeKey] = nProjApplTypeKey;
            SaveStateValue("ProcessStateKey", nProcessStateKey);
            return iResult;
        }
        /// <summary>
        /// InitView.
        /// </summary>
        /// <param name="modal">Modal if true.</param>
        /// <param name="nProjApplTypeKey">Project Application Type key.</param>
        /// <param name="restrictResults">Restrict Results if true.</param>
        /// <returns>Result of the operation.</returns>
        public Result InitView(bool modal, int nProjApplTypeKey, bool restrictResults)
        {
            Result iResult = this.InitView(modal);
            this.RestrictResults = restrictResults;
            VContext.Session[SessionApplTypeKey] = nProjApplTypeKey;
            return iResult;
        }
        /// <summary>
        /// InitView.
        /// </summary>
        /// <param name="modal">Modal if true.</param>
        /// <param name="nProjApplTypeKey">Project Application Type key.</param>
        /// <param name="restrictResults">Restrict Results if true.</param>
        /// <param name="mustHaveApplType">Must Have Application Type if true.</param>
        /// <returns>Result of the operation.</returns>
        public Result InitView(bool modal, int nProjApplTypeKey, bool restrictResults, bool mustHaveApplType)
        {
            // Set before delegating, so the flag is in state when results load.
            this.MustHaveApplicationType = mustHaveApplType;
            return this.InitView(modal, nProjApplTypeKey, restrictResults);
        }
        /// <summary>
        /// InitView.
        /// </summary>
        /// <param name="modal">Modal if true.</param>
        /// <param name="oInspection">Inspection.</param>
        /// <param name="restrictResults">Restrict Results if true.</param>
        /// <param name="InspCode">Inspection Code.</param>
        /// <param name="InspDescription">Inspection Description.</param>
        /// <returns>Result of the operation.</returns>
        public Result InitView(bool modal, IInspection oInspection, bool restrictResults, string InspCode, string InspDescription)
        {
            Result iResult = Result.Success;

            DBOperativeCollection wheres = new DBOperativeCollection();
            // InspCode and InspDescription must not be null. An empty string adds no filter;
            // otherwise the match is by prefix.
            if (InspCode.Length > 0)
            {
                wheres.Add(new IDOperativeByCommonID("CDR.Project", "InspectionType.Code", ComparisonOperator.eStartsWith, InspCode));
            }

            if (InspDescription.Length > 0)
            {
                wheres.Add(new IDOperativeByCommonID("CDR.Project", "InspectionType.Description", ComparisonOperator.eStartsWith, InspDescription));
            }

            if (wheres.Count > 0)
            {
                iResult = InitView(modal, wheres);
            }
            else
            {
                iResult = InitView(modal);   
            }
            RestrictResults = restrictResults;
            // oInspection must have an application with a type, whose key limits the types listed.
            VContext.Session[SessionApplTypeKey] = oInspection.ProjectApplication.ApplicationType.ApplicationTypeKey;
            CompList.Add(oInspection, m_Inspection);

            return iResult;
        }
        /// <summary>
        /// Performs a search.
        /// </summary>
        /// <param name="wheres">DBOperativeCollection containing the where operatives.</param>
        /// <param name="substitute">Whether the wheres are substituted for search results.</param>
        /// <returns>Result of the operation.</returns>
        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result iResult = Result.Success;
            // Defaults to [None], which adds no process state filter.
            int nProcessStateKey = (int)CDRCommonHelper.ProjProcessKVLEntries.NONE; //this is the KVL value of [None] which is 1
            // Unboxed without a check, so the application type must already be in session.
            int nApptTypeKey = (int)VContext.Session[SessionApplTypeKey];

            if (GetStateValue("ProcessStateKey") != null)
            {
                nProcessStateKey = (int)GetStateValue("ProcessStateKey");
            }

            //remove blank entries
            if (wheres == null)
            {
                wheres = new DBOperativeCollection();
            }
            else
            {
                // A leading condition with an empty value is dropped. Otherwise the first
                // condition is pointed at the type code column, and the cast assumes it is an
                // IDOperativeByCommonID.
                if (wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
                {
                    wheres.RemoveAt(0);	                    
                }
                else if (wheres.Count > 0)
                {
                    IDOperativeByCommonID oBCO = wheres[0] as IDOperativeByCommonID;
                    oBCO.QualifiedCommonID = "InspectionType.Code";
                }
            }

            //filter on application type
            if (wheres != null)
            {
                // Keys at or below [None] add no application type filter.
                if (nApptTypeKey > (int)CommonConstants.eProjApplicationTypeKnownKey.eProjApplicationTypeKVLNone)
                {
                    wheres.Add(new IDOperativeByCommonID("CDR.Project", "InspectionType.ApplicationType.ApplicationTypeKey", ComparisonOperator.eEquals, nApptTypeKey));
                }
                if (nProcessStateKey > (int)CDRCommonHelper.ProjProcessKVLEntries.NONE)
                {
                    wheres.Add(new IDOperativeByCommonID("CDR.Project", "InspectionType.AddOnProcessState.ProcessStateKey", ComparisonOperator.eEquals, nProcessStateKey));
                }
                string controlName = GetDecoratedName("ckEffectiveOnly");
                // When the checkbox is not on the page, the effective date filter is always
                // applied.
                if (controlName == null || (bool)GetControlValue(controlName))
                {
                    string nameSpace = "CDR.Project";
                    string statement = "InspectionType";
                    DBOperativeCollection nestedWheres1 = new DBOperativeCollection();

                    // Each OR pair lets open-ended dates pass. A type effective on the 1st and
                    // expiring on the 10th is listed from the 1st through the 10th, both days
                    // included.
                    nestedWheres1.Add(new IDOperativeByCommonID(nameSpace, statement + ".EffectiveDate", ComparisonOperator.eIsNull, "null"));
                    nestedWheres1.Add(new IDOperativeByCommonID(nameSpace, statement + ".EffectiveDate", ComparisonOperator.eLessThanEquals, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(nestedWheres1, Concatinator.eOr, Concatinator.eEnd));

                    DBOperativeCollection nestedWheres2 = new DBOperativeCollection();

                    nestedWheres2.Add(new IDOperativeByCommonID(nameSpace, statement + ".ExpireDate", ComparisonOperator.eIsNull, "null"));
                    nestedWheres2.Add(new IDOperativeByCommonID(nameSpace, statement + ".ExpireDate", ComparisonOperator.eGreaterThanEquals, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(nestedWheres2, Concatinator.eOr, Concatinator.eEnd));
                }
                iResult = base.PerformSearch(wheres, substitute);
            }

            return iResult;
        }

        /// <summary>
        /// Removes all session and stored variable.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // The key is removed only if the session exists and holds it.
            if (VContext.Session != null && VContext.Session[SessionApplTypeKey] != null)
            {
                VContext.Session.Remove(SessionApplTypeKey);
            }
            base.CleanUpStateSettings();
            ClearStateValue("RestrictResults");
            ClearStateValue("MustHaveApplicationType");
            ClearStateValue("ProcessStateKey");
        }
        /// <summary>
        /// Loads the grid.
        /// </summary>
        /// <param name="table">DataTablePager.</param>
        /// <param name="gridState">Grid state as per configuration.</param>
        /// <returns>Result of the operation.</returns>
        protected override Result LoadGridData(DataTablePager table, GridState gridState)
        {
            Result iResult = Result.Success;
            if (RestrictResults)
            {
                iResult = iResult + RemoveTypesWithoutAccess(ref table);
            }
            if (MustHaveApplicationType)
            {
                int nProjApplTypeKey = (int)VContext.Session[SessionApplTypeKey];
                int ApplicationTypeKey = (int)CommonConstants.eProjApplicationTypeKnownKey.eProjApplicationTypeKVLNone;
                // With MustHaveApplicationType set and a key at or below [None], every row is
                // cleared, so the popup lists nothing.
                if (nProjApplTypeKey <= ApplicationTypeKey)
                {
                    table.Rows.Clear();
                }
            }

            iResult = iResult + base.LoadGridData(table, gridState);
            return iResult;
        }
        /// <summary>
        /// Removes all applicaiton types from the grid where the current user does not have the correct access rights.
        /// </summary>
        /// <param name="table">The table to modify.</param>
        /// <returns>The result of the process.</returns>
        private Result RemoveTypesWithoutAccess(ref DataTablePager table)
        {
            Result result;
            result = Result.Success;
            IApplicationType appType;

            List<DataRow> colRemoveList = new List<DataRow>();

            //Remove app types the current user does not have access rights for
            appType = (IApplicationType)NewComponent("Welririx.CDR.Project.ApplicationType");
            if (appType != null)
            {
                // Without a stored application type, no rows are removed.
                if (VContext.Session[SessionApplTypeKey] != null)
                {
                    int nApptTypeKey = (int)VContext.Session[SessionApplTypeKey];
                    appType.ApplicationTypeKey = nApptTypeKey;
                    appType.LoadByKey();

                    string strApplicationType = appType.ApplicationType;
                    string strDBApplType;

                    foreach (DataRow oRow in table.Rows)
                    {
                        strDBApplType = (string)oRow["INSPTYPE"];
                        // The create inspection right is checked for the stored application type
                        // and each row's inspection type.
                        if (!CurrentUser.HaveAccRight("CDR/Project/Application Types/" + strApplicationType + "/Inspection/" + strDBApplType + "/Create Inspection/Create Inspection"
                            ))
                        {
                            colRemoveList.Add(oRow);
                        }
                    }

                    // Removal waits until after the loop, because changing the row collection
                    // during foreach throws.
                    foreach (DataRow oRow in colRemoveList)
                    {
                        table.Rows.Remove(oRow);
                    }
                }
            }

            return result;
        }
        #endregion
    }

}
