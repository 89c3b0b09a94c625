using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
    /// <summary>
    /// Search popup for application groups of one product family. Its grid columns are bound to
    /// ApplicationGroup.ApplicationGroupKey and ApplicationGroup.ApplicationGroupName, which the opener
    /// reads from the returned GridState.
    /// </summary>
    public class ApplicationGroupPopupApplet : SearchApplet
    {
        private const string POPUPTITLE = "Application Groups";
        private const string GroupNameBoxID = "ebGroupName";

        /// <summary>
        /// Lists the groups of the family; the name criterion starts with the text the opener passes.
        /// </summary>
        public Result InitView(bool modal, CDRProductFamily family, string groupName)
        {
            this.DefaultTitle = POPUPTITLE;
            SaveStateValue("GroupName", (groupName ?? "").Trim());
            DBOperativeCollection wheres = new DBOperativeCollection();
            wheres.Add(new IDOperativeByCommonID("CDR", "ApplicationGroup.ProductFamily", ComparisonOperator.Equal, family));
            return base.InitView(modal, true, PagePath + "/ApplicationGroupPopup.ascx", wheres);
        }

        /// <summary>
        /// Puts the opener's text in the name criterion before the first search runs, and shows it there.
        /// </summary>
        protected override Result InitialLoad()
        {
            EditBox nameBox = FindControl<EditBox>(GroupNameBoxID);
            if (nameBox != null)
            {
                nameBox.Value = Converter.CastToString(GetStateValue("GroupName"));
                SetControlValue(GroupNameBoxID, nameBox.Value);
            }
            return base.InitialLoad();
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("GroupName");
        }
    }
}
