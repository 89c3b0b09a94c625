// Stand-in for the platform: the generic pages (Open.aspx opens an applet, AppletHost.aspx shows an .ascx view,
// Default.aspx is the home page with the sign-in stand-in, the entry links and the to-do lists).
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
    // ~/Open.aspx?applet=<full class name>&arg=<v>[&arg=<v2>]: creates the applet, SetDefaultValues, InitView(args),
    // then sends the browser to the applet's view. &opener=<InstanceId>&source=<grid> (grid zooms):
    // that applet is the parent, opened from that grid.
    public class OpenPage : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            AppletManager.BeginRequest();
            string url;
            if (AccessUser.Current == null) url = AppletManager.HomeUrl;
            else
            {
                string cls = Request.QueryString["applet"];
                object[] args = (Request.QueryString.GetValues("arg") ?? new string[0])
                    .Where(a => !string.IsNullOrEmpty(a)).Select(NumberOrText).ToArray();
                AppletManager.Active = null;
                Result r;
                var opener = AppletManager.Get(Request.QueryString["opener"]);
                if (opener != null) opener.VContext.SourceID = Request.QueryString["source"];
                var applet = AppletManager.Open(cls, opener, null, args, out r);
                if (applet == null) AppletManager.AddMessage(r.Message, true);
                else
                {
                    applet.ShowResult(r);
                    AppletManager.RunDeferred();
                }
                url = AppletManager.ActiveUrl;
            }
            Response.Redirect(url, false);
            Context.ApplicationInstance.CompleteRequest();
        }

        // A numeric argument is handed on as an int (the key type applets cast to), other text as it is.
        static object NumberOrText(string a)
        {
            int i;
            return int.TryParse(a, out i) ? (object)i : a;
        }

        /// <summary>
        /// Writes nothing, unlike System.Web.UI.Page, whose Render writes the page's controls; the
        /// response carries only the redirect set in OnLoad.
        /// </summary>
        protected override void Render(HtmlTextWriter writer) { }
    }

    // ~/AppletHost.aspx?aid=<InstanceId>: a page whose view is the applet's current .ascx.
    public class AppletHostPage : Controls.Page
    {
        protected override bool ShowsViewTitle { get { return false; } }

        protected override void LoadView()
        {
            Control view = LoadControl(Entry.Url);
            view.ID = "view";
            Control form = Form ?? Controls.OfType<HtmlForm>().FirstOrDefault();
            (form ?? this).Controls.Add(view);
        }
    }

    // ~/Default.aspx: sign-in stand-in (?emp=ID, no password), entry applets and the to-do lists.
    public class HomePage : System.Web.UI.Page
    {
        const string Create = "Welririx.CDR.Project.CreateProjInspectionApplet";
        const string Schedule = "Welririx.CDR.Project.ProjInspectionScheduleSearchApplet";
        const string Record = "Welririx.CDR.Project.ProjInspectionRecordResultSearchApplet";
        const string Viewer = "Welririx.CDR.Project.ProjInspectionViewerApplet";

        AccessUser user;

        public HomePage() { EnableEventValidation = false; EnableViewState = false; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            AppletManager.BeginRequest();
            string emp = Request.QueryString["emp"];
            if (emp != null)
            {
                if (emp.Length == 0) Session.Remove(AccessUser.SessionKey);
                else if (AccessUser.Load(emp) != null) Session[AccessUser.SessionKey] = emp;
                else AppletManager.AddMessage("No employee " + emp + ".", true);
                Response.Redirect(AppletManager.HomeUrl, false);
                Context.ApplicationInstance.CompleteRequest();
                return;
            }
            AppletManager.Active = null;
            user = AccessUser.Current;
            if (user == null) return;
            Control form = Form ?? Controls.OfType<HtmlForm>().FirstOrDefault();
            if (form == null) return;
            string lists = ConfigurationManager.AppSettings["ToDoLists"] ?? "";
            foreach (string cls in lists.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
            {
                var holder = new System.Web.UI.WebControls.PlaceHolder { ID = "todo" + cls.Substring(cls.LastIndexOf('.') + 1) };
                form.Controls.Add(holder);
                try { ToDoListView.Render(holder, cls); }
                catch (Exception ex) { AppletManager.AddMessage(ex.GetType().Name + ": " + ex.Message, true, ex.ToString()); }
            }
        }

        static string H(object s) { return WxRender.H(s); }

        static string OpenForm(string cls, string label, string argLabel)
        {
            var sb = new StringBuilder("<form method=\"get\" action=\"Open.aspx\" class=\"open\"><input type=\"hidden\" name=\"applet\" value=\"" + H(cls) + "\" />");
            if (argLabel != null) sb.Append("<label>" + H(argLabel) + " <input type=\"text\" name=\"arg\" /></label> ");
            sb.Append("<input type=\"submit\" value=\"" + H(label) + "\" /></form>");
            return sb.ToString();
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (Response.IsRequestBeingRedirected) return;
            w.Write("<!DOCTYPE html><html><head><title>Inspections</title></head><body><h1>Inspections</h1>");
            foreach (var m in AppletManager.TakeMessages())
                w.Write(AppletManager.Html(m));
            w.Write("<div class=\"signin\">");
            if (user != null)
                w.Write("Signed in as <b id=\"currentEmployee\">" + H(user.Employee.EmployeeID) + "</b> " + H(user.Employee.Name)
                    + " (<a href=\"Default.aspx?emp=\">sign out</a>)");
            else w.Write("Not signed in. Pick an employee:");
            w.Write("<ul class=\"employees\">");
            DataTable t = null;
            try { t = Db.Query("SELECT EMPLOYEEID, NAME FROM EMPLOYEE WHERE EMPLOYEEID <> @none ORDER BY NAME", "@none", " "); }
            catch (Exception ex) { w.Write("<div class=\"errorbox\">" + H(ex.Message) + "</div>"); }
            if (t != null)
                foreach (DataRow r in t.Rows)
                {
                    string id = Convert.ToString(r["EMPLOYEEID"]).Trim();
                    if (id.Length == 0) continue;
                    w.Write("<li><a href=\"Default.aspx?emp=" + Uri.EscapeDataString(id) + "\">" + H(id) + "</a> " + H(r["NAME"]) + "</li>");
                }
            w.Write("</ul></div>");
            if (user != null)
            {
                w.Write("<div class=\"entries\">");
                w.Write(OpenForm(Create, "Create Inspection", "Application #"));
                w.Write("<p><a id=\"lnkSchedule\" href=\"Open.aspx?applet=" + Schedule + "\">Schedule Inspections</a></p>");
                w.Write("<p><a id=\"lnkRecord\" href=\"Open.aspx?applet=" + Record + "\">Record Inspection Results</a></p>");
                w.Write(OpenForm(Viewer, "View Inspection", "Inspection #"));
                w.Write("</div>");
                base.Render(w);
            }
            w.Write("</body></html>");
        }
    }
}
