using System;
using System.Data;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// Popup listing the filter codes (result codes) an inspection type allows. The grid is keyed by the
    /// code, so the GridState it returns carries the chosen code in SelectedKey.
    /// </summary>
    public class ProjFilterCodePopupApplet : ChildVisualApplet
    {
        private const string POPUPTITLE = "Result Codes";
        private const string CodeGridID = "gFilterCodes";
        private const string CodeBoxID = "ebCode";

        /// <summary>
        /// Opens the list for the type, starting filtered by the code the opener already holds.
        /// </summary>
        public Result InitView(CDRFilterCodeGroupType groupType, int inspectionTypeKey, string code)
        {
            SaveStateValue("GroupType", groupType);
            SaveStateValue("InspectionTypeKey", inspectionTypeKey);
            SaveStateValue("Code", (code ?? "").Trim());
            return OpenModalWindow(PagePath + "/ProjFilterCodePopup.aspx", 600, 420, POPUPTITLE);
        }

        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
            string code = Converter.CastToString(GetStateValue("Code"));
            result += SetControlValue(CodeBoxID, code);
            result += LoadCodes(code);
            return result;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("GroupType");
            ClearStateValue("InspectionTypeKey");
            ClearStateValue("Code");
        }

        public Result OnSearch()
        {
            return LoadCodes(Converter.CastToString(GetControlValueContaining(CodeBoxID)).Trim());
        }

        public Result OnSelect()
        {
            return CloseModalView(GetControlValueContaining(CodeGridID) as GridState);
        }

        public Result OnCancel()
        {
            return CloseModalView();
        }

        /// <summary>
        /// Fills the grid with the allowed codes that start with the prefix (any case).
        /// </summary>
        private Result LoadCodes(string prefix)
        {
            DataTable codes;
            Result result = CDRUtils.GetFilterCodes(CDRProductFamily.Project, (CDRFilterCodeGroupType)GetStateValue("GroupType"),
                                                    Converter.CastToInt(GetStateValue("InspectionTypeKey")), CurrentUser, out codes);
            if (!result.IsSuccess || codes == null)
            {
                return result;
            }
            return result + PopupGrids.Fill(this, CodeGridID, codes,
                row => Converter.CastToString(row["CODE"]).StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
        }
    }
}
