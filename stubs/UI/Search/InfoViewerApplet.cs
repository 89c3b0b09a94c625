// Stand-in for the platform: the info viewer applet (one record shown, previous/next through the opener's grid, edit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
    // Shows one component (InitInfoViewer(key, componentName)). The buttons of the viewer page call OnInfoPrevious /
    // OnInfoNext, which step through the rows of the opener's grid (the column named by state "LastZoomColumn",
    // else the row keys) and call InfoPreviousButtonClicked / InfoNextButtonClicked with the adjacent key, or
    // with a string when there is none. OnInfoEdit (or InfoEditButtonClicked) makes the read-only fields editable;
    // OnInfoUpdate (Save) then calls the applet's UpdateRule.
    public class InfoViewerApplet : ChildVisualApplet
    {
        public const string InitValKey = "InfoViewerInitVal";
        public const string ComponentNameKey = "InfoViewerComponentName";
        public const string EditModeKey = "InfoViewerEditMode";

        public virtual Result InitInfoViewer(object key, string componentName)
        {
            SaveStateValue(InitValKey, key);
            SaveStateValue(ComponentNameKey, componentName);
            return Result.Success;
        }

        // The single element of a one-element array (arguments passed on as an array), else the value itself.
        public object UnwrapArray(object value)
        {
            var list = value as IList;
            if (list != null && !(value is string)) return list.Count > 0 ? list[0] : null;
            return value;
        }

        // val: the key of the record to show, or a string (no adjacent record; shown as a message).
        public virtual Result InfoNextButtonClicked(object val, bool windowClosed) { return Moved(val); }

        public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed) { return Moved(val); }

        Result Moved(object val)
        {
            if (val is string) return OpenMessageBox((string)val);
            SaveStateValue(InitValKey, val);
            Result result = UpdateGridStates();
            // The child applets shown inside the view (AppletContainer) are initialised again for the new record.
            foreach (VisualApplet child in Children.FindAll(c => !c.IsClosed && c.HostKey != null))
                result += child.CallInitView(new object[0]);
            return result;
        }

        // Switches the current view to editing: the read-only fields on its tab pages (all of them when it has no
        // tabs) become editable; the header fields that name the record stay read-only.
        public virtual Result InfoEditButtonClicked(string editID)
        {
            SaveStateValue(EditModeKey, true);
            Result result = Result.Success;
            Control page = CurrentPage;
            if (page == null) return result;
            var list = new List<IWxControl>();
            ReadOnlyControls(page, true, false, list);
            if (list.Count == 0) ReadOnlyControls(page, false, false, list);
            foreach (IWxControl c in list)
                result += SetControlAttribute(((Control)c).UniqueID.Replace('$', '_'), "ReadOnly", false);
            return result;
        }

        static void ReadOnlyControls(Control root, bool tabsOnly, bool inTab, List<IWxControl> list)
        {
            foreach (Control c in root.Controls)
            {
                bool tab = inTab || c is TabPage;
                var w = c as IWxControl;
                if (w != null && w.ReadOnly && w.IsValueControl && (tab || !tabsOnly)) list.Add(w);
                ReadOnlyControls(c, tabsOnly, tab, list);
            }
        }

        // Button methods of the viewer page.
        public Result OnInfoNext() { return InfoNextButtonClicked(Adjacent(1), false); }

        public Result OnInfoPrevious() { return InfoPreviousButtonClicked(Adjacent(-1), false); }

        public Result OnInfoEdit() { return InfoEditButtonClicked(VContext.SourceID); }

        // Save runs the applet's UpdateRule, only in edit mode (as Edit opens it).
        public Result OnInfoUpdate() { return true.Equals(GetStateValue(EditModeKey)) ? InvokeMethod("UpdateRule") : Result.Success; }

        // Reads every grid of the current view again.
        public Result UpdateGridStates()
        {
            Result result = Result.Success;
            foreach (DictionaryEntry e in VContext.ControlValues)
            {
                var gs = e.Value as GridState;
                if (gs != null) result += gs.Refresh(true);
            }
            return result;
        }

        // The key step rows away from the current one in the opener's grid, or a message string.
        object Adjacent(int step)
        {
            object current = GetStateValue(InitValKey);
            string column = GetStateValue("LastZoomColumn") as string;
            List<object> keys = OpenerKeys(Converter.CastToString(current), column);
            if (keys == null) return "There are no other records to move to.";
            int at = keys.FindIndex(k => Converter.CastToString(k) == Converter.CastToString(current));
            int next = at + step;
            if (at < 0 || next < 0 || next >= keys.Count)
                return step > 0 ? "This is the last record." : "This is the first record.";
            object key = keys[next];
            if (current is int && !(key is int)) key = Converter.CastToInt(key);
            return key;
        }

        // The values (of column, else the row keys) of the opener's grid this viewer was opened from, else of the
        // first grid of the opener that lists the current key.
        List<object> OpenerKeys(string current, string column)
        {
            List<object> keys = Parent == null || OpenerSourceID == null ? null
                : KeysOf(Parent.VContext.ControlValues[OpenerSourceID] as GridState, current, column);
            for (VisualApplet a = Parent; a != null && keys == null; a = a.Parent)
                foreach (DictionaryEntry e in a.VContext.ControlValues)
                    if ((keys = KeysOf(e.Value as GridState, current, column)) != null) break;
            return keys;
        }

        static List<object> KeysOf(GridState gs, string current, string column)
        {
            if (gs == null) return null;
            var keys = new List<object>();
            foreach (GridState.GridRow row in gs.Rows)
            {
                object v = string.IsNullOrEmpty(column) ? null : row.Lookup(column);
                keys.Add(v ?? row.Key);
            }
            return keys.Exists(k => Converter.CastToString(k) == current) ? keys : null;
        }
    }
}
