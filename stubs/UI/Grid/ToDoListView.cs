// Stand-in for the platform: the home page's to-do list widget (an IToDoList applet's grid and its menu commands).
using System;
using System.Linq;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;

namespace Welririx.UI.Web.Controls
{
    public static class ToDoListView
    {
        // Adds the to-do list of the applet class to container: the applet is created once per signed-in employee and
        // kept in the session; its grid is set up by InitializeToDoListGrid the first time and refreshed by
        // UpdateToDoListGrid on every page load that is not a post; a command button calls the applet method it
        // names with the grid's decorated name (e.g. OnRecordResult(string gridId)). The applet's own controls, when a
        // view ~/<class name without "Applet">.ascx exists, show above the grid: their posted values go into the
        // applet's control values (GetControlValue(ID)) and a clicked button or lookup calls its Method.
        // Once a command or a control of the applet has run, page loads no longer refresh the list: it is the one the
        // applet loads (e.g. by its callback when the command's screen closes).
        public static void Render(Control container, string appletClassName)
        {
            HttpContext ctx = HttpContext.Current;
            AccessUser user = AccessUser.Current;
            if (ctx == null || ctx.Session == null || user == null || string.IsNullOrEmpty(appletClassName)) return;
            string sessionKey = "ToDoList:" + appletClassName + ":" + user.Employee.EmployeeID;
            VisualApplet applet = AppletManager.Get(ctx.Session[sessionKey] as string);
            if (applet == null || applet.IsClosed)
            {
                Result opened;
                applet = AppletManager.Open(appletClassName, null, null, new object[] { null }, out opened);
                if (applet == null || !(applet is IToDoList))
                {
                    container.Controls.Add(new LiteralControl("<div class=\"errorbox\">" + WxRender.H(opened.Message) + "</div>"));
                    return;
                }
                ctx.Session[sessionKey] = applet.InstanceId;
            }
            var todo = (IToDoList)applet;
            var parameters = new StringDictionary();
            string name = appletClassName.Substring(appletClassName.LastIndexOf('.') + 1);
            var grid = new Grid { ID = "gToDo" + name, OwnerApplet = applet };

            container.Controls.Add(new LiteralControl("<div class=\"todolist\"><h3>" + WxRender.H(Title(name)) + "</h3>"));
            string viewPath = "~/" + (name.EndsWith("Applet") ? name.Substring(0, name.Length - 6) : name) + ".ascx";
            Control view = null;
            if (System.IO.File.Exists(ctx.Server.MapPath(viewPath)))
            {
                view = container.Page.LoadControl(viewPath);
                view.ID = "v" + name;
                container.Controls.Add(view);
            }
            container.Controls.Add(grid);
            GridState gs = grid.State;
            string gridId = grid.DecoratedName;
            bool post = ctx.Request.HttpMethod == "POST";
            string own = "ToDoListOwn:" + applet.InstanceId;
            if (gs.Columns.Count == 0)
            {
                todo.SetToDoListGridId(gridId);
                applet.ShowResult(todo.InitializeToDoListGrid(grid, user, parameters));
            }
            else if (!post && ctx.Session[own] == null)
                applet.ShowResult(todo.UpdateToDoListGrid(gridId, gs, user, parameters));

            var commands = new MenuCommandCollection();
            todo.PopulateToDoListActionCommands(commands);
            var html = new System.Text.StringBuilder("<div class=\"todocommands\">");
            for (int i = 0; i < commands.Count; i++)
                html.Append("<input type=\"submit\" name=\"" + grid.UniqueID + "$cmd" + i + "\" value=\"" + WxRender.H(commands[i].Caption) + "\" /> ");
            html.Append("</div></div>");
            container.Controls.Add(new LiteralControl(html.ToString()));

            var viewControls = view == null ? new IWxControl[0] : Page.WxControls(view).ToArray();
            var form = ctx.Request.Form;
            if (post)
            {
                grid.LoadPostData(form);
                foreach (IWxControl c in viewControls)
                {
                    c.LoadPostData(form);
                    if (!c.IsValueControl || !c.Posted) continue;
                    // An empty box counts as no value (null).
                    if (Converter.CastToString(c.Value).Trim().Length == 0) applet.VContext.ControlValues.Remove(c.ID);
                    else applet.VContext.ControlValues[c.ID] = c.Value;
                }
            }
            IWxControl clicked = post ? viewControls.FirstOrDefault(c => !string.IsNullOrEmpty(c.Method) && c.IsEventSource(form)) : null;
            for (int i = 0; post && clicked == null && i < commands.Count; i++)
            {
                if (form[grid.UniqueID + "$cmd" + i] == null) continue;
                applet.VContext.SourceID = gridId;
                ctx.Session[own] = true;
                if (todo.OnValidate().IsSuccess)
                    applet.ShowResult(applet.InvokeMethod(commands[i].Method, gridId));
                Navigate(ctx, container);
                break;
            }
            if (clicked != null)
            {
                applet.VContext.SourceID = clicked.ID;
                ctx.Session[own] = true;
                applet.ShowResult(applet.InvokeEventMethod(clicked.Method, clicked.ID));
                Navigate(ctx, container);
            }
            foreach (IWxControl c in viewControls)
                if (c.IsValueControl && applet.VContext.ControlValues.Contains(c.ID)) c.Value = applet.VContext.ControlValues[c.ID];
            if (post && grid.IsEventSource(form)) grid.RaiseEvent(form);
        }

        // Runs the callbacks of closed applets and goes to the view an applet opened, if any.
        static void Navigate(HttpContext ctx, Control container)
        {
            AppletManager.RunDeferred();
            if (AppletManager.Active != null)
            {
                ctx.Response.Redirect(container.Page.ResolveUrl(AppletManager.ActiveUrl), false);
                ctx.ApplicationInstance.CompleteRequest();
            }
        }

        // "ProjInspectionCheckToDoListApplet" -> "Proj Inspection Check To Do List".
        static string Title(string className)
        {
            if (className.EndsWith("Applet")) className = className.Substring(0, className.Length - 6);
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < className.Length; i++)
            {
                if (i > 0 && char.IsUpper(className[i]) && !char.IsUpper(className[i - 1])) sb.Append(' ');
                sb.Append(className[i]);
            }
            return sb.ToString();
        }
    }
}
