using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// Modal picker of the application detail types of an application type. Select returns
    /// {namespace, class name, type key}; the openers read the key from the third value.
    /// </summary>
    public class ProjApplicationDetailsPopupApplet : ChildVisualApplet
    {
        private const string m_DETAIL = "ApplicationDetailType";
        private const string ApplicationDetailTypeMoniker = "Welririx.CDR.Project.ApplicationDetailType";
        private const string NavigationBarSelectButtonID = "NavBarSelectButton";
        private const string DetailTypeGridID = "ApplicationDetailTypeGrid";

        protected virtual string PopupTitle
        {
            get { return "Application Detail Types"; }
        }

        protected override string PageUrl
        {
            get { return PagePath + "/ProjApplicationDetailsPopup.aspx"; }
        }

        /// <summary>
        /// When true, only the types whose "Add" right the user holds are listed.
        /// </summary>
        protected bool RestrictResults
        {
            get { return GetStateValue("RestrictResults") != null && (bool)GetStateValue("RestrictResults"); }
            set { SaveStateValue("RestrictResults", value); }
        }

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            if (result.IsSuccess)
            {
                result += CompList.Add(ApplicationDetailTypeMoniker, m_DETAIL);
            }
            return result;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("RestrictResults");
        }

        /// <summary>
        /// key is the application type key (a number or numeric text).
        /// </summary>
        public override Result InitView(object key)
        {
            IApplicationDetailType detailType = (IApplicationDetailType)CompList.GetByID(m_DETAIL);
            if (detailType != null)
            {
                detailType.ApplicationType.ApplicationTypeKey = Converter.CastToInt(key);
            }
            return OpenModalWindow(PageUrl, 625, 296, PopupTitle);
        }

        public Result InitView(object key, bool restrictResults)
        {
            RestrictResults = restrictResults;
            return InitView(key);
        }

        /// <summary>
        /// Select starts disabled: no row is selected yet.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
            IApplicationDetailType detailType = (IApplicationDetailType)CompList.GetByID(m_DETAIL);
            if (detailType != null)
            {
                result += LoadDetailTypes(detailType.ApplicationType.ApplicationTypeKey);
            }
            if (result.IsSuccess)
            {
                result += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, true));
            }
            return result;
        }

        public Result OnRowSelected()
        {
            GridState state = GetControlValueContaining(DetailTypeGridID) as GridState;
            bool selectDisabled = state != null && state.SelectedRows.Count <= 0;
            return Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, selectDisabled));
        }

        /// <summary>
        /// Returns {namespace, class name, key}; with no selection {"", "", ""}, which the openers ignore.
        /// </summary>
        public Result OnGridSelected()
        {
            object[] returnValues = new object[] { "", "", "" };
            GridState state = GetControlValueContaining(DetailTypeGridID) as GridState;
            if (state != null && state.SelectedRows.Count > 0)
            {
                string className = Converter.CastToString(state.SelectedRows[0].Cells["ApplicationDetailType.ClassName"].Value).Trim();
                int dot = className.LastIndexOf(".");
                if (dot > 0)
                {
                    returnValues[0] = className.Substring(0, dot);
                    returnValues[1] = className.Substring(dot + 1);
                }
                returnValues[2] = state.SelectedKey;
            }
            return CloseModalView(returnValues);
        }

        public Result OnCancel()
        {
            return CloseModalView();
        }

        /// <summary>
        /// Lists the detail types of the application type (all types for a key of [None] or less), less
        /// those the user may not add when RestrictResults is set.
        /// </summary>
        private Result LoadDetailTypes(int applicationTypeKey)
        {
            IApplicationDetailType detailType = (IApplicationDetailType)CompList.GetByID(m_DETAIL);
            SqlBuilder builder = new SqlBuilder(detailType.UserInfo.UsersDefaultProvider);
            builder.InitializeQuery();

            DBOperativeCollection wheres = new DBOperativeCollection();
            wheres.Add(new IDOperativeByCommonID("CDR.Project", "ApplicationDetailType.ApplicationDetailTypeKey", ComparisonOperator.GreaterThan, 1));
            if (applicationTypeKey > 1)
            {
                wheres.Add(new IDOperativeByCommonID("CDR.Project", "ApplicationDetailType.ApplicationType", ComparisonOperator.Equals, applicationTypeKey));
            }
            builder.SetAllWhereOperatives(wheres);

            builder.AddTableToQuery("CDR.Project", m_DETAIL);
            builder.AddTableToQuery("CDR.Project", "ApplicationDetailType.ApplicationType");
            builder.AddSelectColumn("CDR.Project", "ApplicationDetailType.ApplicationDetailTypeKey");
            builder.AddSelectColumn("CDR.Project", "ApplicationDetailType.Description");
            builder.AddSelectColumn("CDR.Project", "ApplicationDetailType.ApplicationType.ApplicationType");
            builder.AddSelectColumn("CDR.Project", "ApplicationDetailType.DisplayOrder");
            builder.AddSelectColumn("CDR.Project", "ApplicationDetailType.ClassName");
            builder.AddSelectColumn("CDR.Project", "ApplicationDetailType.AccessItem");
            builder.AddOrderBy("CDR.Project", "ApplicationDetailType.DisplayOrder");
            builder.AddOrderBy("CDR.Project", "ApplicationDetailType.Description");

            DataSetPager ds;
            Result result = builder.ExecuteSql(out ds);
            if (!result.IsSuccess || ds.Tables.Count == 0)
            {
                return result;
            }
            bool restrict = RestrictResults;
            return result + PopupGrids.Fill(this, DetailTypeGridID, ds.Tables[0],
                row => !restrict || CanAdd(Converter.CastToInt(row["ACCESSID"])));
        }

        /// <summary>
        /// The "Add" right sits beside the detail type's access item: "X/Y/View" gives "X/Y/Add". Access ids
        /// 0 and 1 mean the type has no access item, so it cannot be added.
        /// </summary>
        private bool CanAdd(int accessId)
        {
            if (accessId == 0 || accessId == 1)
            {
                return false;
            }
            string path = "";
            if (!CurrentUser.GetAccPath(accessId, ref path).IsSuccess || path.LastIndexOf("/") < 0)
            {
                return false;
            }
            return CurrentUser.HaveAccRight(path.Substring(0, path.LastIndexOf("/")) + "/Add");
        }
    }
}
