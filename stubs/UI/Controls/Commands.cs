// Stand-in for the platform: page commands (Cmd*) that applets add with Page.AddCommand; applied when the view renders.
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    public abstract class CommandBase
    {
        // Applies the command to the page about to be rendered.
        public abstract void Apply(Page page);

        protected static Control Find(Page page, string id)
        {
            var c = VisualApplet.Find(page, id);
            if (c == null && id != null && id.EndsWith("_Outer")) c = VisualApplet.Find(page, id.Substring(0, id.Length - 6));
            return c;
        }
    }

    public class CmdShowMessageBox
    {
        public enum MessageBoxType { OkOnly, OkCancel, YesNo, YesNoCancel, Information, Warning, Error, Question }
    }

    public class CmdSetValidationMsg : CommandBase
    {
        public CmdSetValidationMsg(string controlId, string message) { ControlId = controlId; Message = message; }
        public string ControlId { get; private set; }
        public string Message { get; private set; }

        public override void Apply(Page page)
        {
            if (page.Applet != null) page.Applet.SetValidationMessage(ControlId, Message);
        }
    }

    // Disables (or enables) a button of a navigation bar: (buttonId, disabled) looks in every bar of the page.
    public class CmdSetInternalButtonDisabled : CommandBase
    {
        public CmdSetInternalButtonDisabled(string buttonId, bool disabled) : this(null, buttonId, disabled) { }
        public CmdSetInternalButtonDisabled(string navBarId, string buttonId, bool disabled)
        {
            NavBarId = navBarId; ButtonId = buttonId; Disabled = disabled;
        }
        public string NavBarId { get; private set; }
        public string ButtonId { get; private set; }
        public bool Disabled { get; private set; }

        public override void Apply(Page page)
        {
            var bars = NavBarId != null
                ? new[] { Find(page, NavBarId) as NavigationBar }.Where(b => b != null).ToList()
                : Page.All<NavigationBar>(page).ToList();
            foreach (var bar in bars)
                if (bar.SetButtonDisabled(ButtonId, Disabled)) return;
            var b = Find(page, ButtonId) as WebControl;
            if (b != null) b.Enabled = !Disabled;
        }
    }

    // Sets a property of a control: Visible, Enabled, Required, ReadOnly, or another public property
    // (CanView, CanAdd, CanDelete, ...); otherwise an HTML attribute.
    public class CmdSetControlAttribute : CommandBase
    {
        public CmdSetControlAttribute(string controlId, string attribute, object value)
        {
            ControlId = controlId; Attribute = attribute; Value = value;
        }
        public string ControlId { get; private set; }
        public string Attribute { get; private set; }
        public object Value { get; private set; }

        public override void Apply(Page page)
        {
            var c = Find(page, ControlId);
            if (c == null) return;
            var p = c.GetType().GetProperty(Attribute);
            if (p != null && p.CanWrite)
            {
                try { p.SetValue(c, Welririx.Core.Converter.CastTo(Value, p.PropertyType), null); return; }
                catch { }
            }
            var w = c as WebControl;
            if (w != null) w.Attributes[Attribute] = Value == null ? "" : Value.ToString();
        }
    }

    // Calls a client-side method of a control; there is no client script here, so it only marks the control.
    public class CmdInvokeMethod : CommandBase
    {
        public CmdInvokeMethod(string controlId, string method) { ControlId = controlId; Method = method; }
        public string ControlId { get; private set; }
        public string Method { get; private set; }

        public override void Apply(Page page)
        {
            var w = Find(page, ControlId) as WebControl;
            if (w != null) w.Attributes["data-invoked"] = Method;
        }
    }

    // Shows or hides a tab page (and, with Select, makes it the current tab).
    public class CmdShowTab : CommandBase
    {
        public CmdShowTab(string tabPaneId, string tabPageId, bool visible)
        {
            TabPaneId = tabPaneId; TabPageId = tabPageId; Visible = visible;
        }
        public string TabPaneId { get; private set; }
        public string TabPageId { get; private set; }
        public bool Visible { get; private set; }
        public bool Select { get; set; }

        public override void Apply(Page page)
        {
            var pane = Find(page, TabPaneId) as TabPane;
            var tab = pane != null ? pane.FindTab(TabPageId) : Find(page, TabPageId) as TabPage;
            if (tab == null) return;
            tab.Visible = Visible;
            if (Select && pane != null) pane.SelectedTab = tab.ID;
        }
    }

    // Result of VisualApplet.SwapView: the content of a UserControlContainer was replaced.
    public class CmdSwapView : CommandBase
    {
        public CmdSwapView(string containerId, string url) { ContainerId = containerId; Url = url; }
        public string ContainerId { get; private set; }
        public string Url { get; private set; }

        public override void Apply(Page page)
        {
            var box = Find(page, ContainerId) as UserControlContainer;
            if (box != null && box.LoadedPath != Url) box.LoadContent(Url);
        }
    }

    // Tells the user the record was saved.
    public class CmdUpdateRecordSuccess : CommandBase
    {
        public override void Apply(Page page) { AppletManager.AddMessage("The record was saved.", false); }
    }

    // Shows or hides a command of an action button's menu (a child control with that id).
    public class CmdSetActionButtonCommandsVisibility : CommandBase
    {
        public CmdSetActionButtonCommandsVisibility(string buttonId, bool unused, string commandId, bool visible)
        {
            CommandId = commandId; Visible = visible;
        }
        public string CommandId { get; private set; }
        public bool Visible { get; private set; }

        public override void Apply(Page page)
        {
            var c = Find(page, CommandId);
            if (c != null) c.Visible = Visible;
        }
    }
}
