// Stand-in for the platform: the home page's to-do list widget (an IToDoList applet's grid and its menu commands).
using System;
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
        // names with the grid's decorated name (e.g. OnRecordResult(string gridId)).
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
            container.Controls.Add(grid);
            GridState gs = grid.State;
            string gridId = grid.DecoratedName;
            bool post = ctx.Request.HttpMethod == "POST";
            if (gs.Columns.Count == 0)
            {
                todo.SetToDoListGridId(gridId);
                applet.ShowResult(todo.InitializeToDoListGrid(grid, user, parameters));
            }
            else if (!post)
                applet.ShowResult(todo.UpdateToDoListGrid(gridId, gs, user, parameters));

            var commands = new MenuCommandCollection();
            todo.PopulateToDoListActionCommands(commands);
            var html = new System.Text.StringBuilder("<div class=\"todocommands\">");
            for (int i = 0; i < commands.Count; i++)
                html.Append("<input type=\"submit\" name=\"" + grid.UniqueID + "$cmd" + i + "\" value=\"" + WxRender.H(commands[i].Caption) + "\" /> ");
            html.Append("</div></div>");
            container.Controls.Add(new LiteralControl(html.ToString()));

            if (!post) return;
            var form = ctx.Request.Form;
            grid.LoadPostData(form);
            for (int i = 0; i < commands.Count; i++)
            {
                if (form[grid.UniqueID + "$cmd" + i] == null) continue;
                applet.VContext.SourceID = gridId;
                if (todo.OnValidate().IsSuccess)
                    applet.ShowResult(applet.InvokeMethod(commands[i].Method, gridId));
                AppletManager.RunDeferred();
                if (AppletManager.Active != null)
                {
                    ctx.Response.Redirect(container.Page.ResolveUrl(AppletManager.ActiveUrl), false);
                    ctx.ApplicationInstance.CompleteRequest();
                }
                break;
            }
            if (grid.IsEventSource(form)) grid.RaiseEvent(form);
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
