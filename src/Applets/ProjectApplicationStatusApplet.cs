using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// Shown after a record was created for an application: a message such as
    /// "Successfully created Inspection #12", the application with its current status, and a link that
    /// opens the new record in its viewer.
    /// </summary>
    public class ProjectApplicationStatusApplet : ChildVisualApplet
    {
        private const string m_ProjApp = "ProjectApplication";

        protected override string PageUrl
        {
            get { return PagePath + "/ProjectApplicationStatus.aspx"; }
        }

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            if (result.IsSuccess)
            {
                result += CompList.Add("Welririx.CDR.Project.ProjectApplication", m_ProjApp);
            }
            return result;
        }

        /// <summary>
        /// modal opens the page as a modal window; showLink shows the button that opens viewerMoniker with
        /// viewerKey. The message is message + number + suffix.
        /// </summary>
        public Result InitView(bool modal, bool showLink, object applicationKey, string message, string number,
                               string suffix, string viewerMoniker, object viewerKey)
        {
            IProjectApplication app = (IProjectApplication)CompList.GetByID(m_ProjApp);
            Result result = Result.Success;
            if (app != null)
            {
                app.ProjectApplicationKey = Converter.CastToInt(applicationKey);
                result += app.LoadByKey();
            }
            SaveStateValue("Message", message + number + suffix);
            SaveStateValue("ShowLink", showLink);
            SaveStateValue("ViewerMoniker", viewerMoniker);
            SaveStateValue("ViewerKey", viewerKey);
            SaveStateValue("Modal", modal);
            if (result.IsSuccess)
            {
                result = modal ? OpenModalWindow(PageUrl, 600, 300, "Application Status") : SetViewPage(PageUrl);
            }
            return result;
        }

        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
            result += SetControlValue("lblMessage", Converter.CastToString(GetStateValue("Message")));
            result += ShowControl("btViewRecord", (bool)GetStateValue("ShowLink"));
            return result;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("Message");
            ClearStateValue("ShowLink");
            ClearStateValue("ViewerMoniker");
            ClearStateValue("ViewerKey");
            ClearStateValue("Modal");
        }

        /// <summary>
        /// Opens the created record in its viewer.
        /// </summary>
        public Result OnViewRecord()
        {
            string moniker = Converter.CastToString(GetStateValue("ViewerMoniker"));
            if (moniker.Length == 0)
            {
                return Result.Success;
            }
            return CallChildApplet(moniker, null, GetStateValue("ViewerKey"));
        }

        public Result OnClose()
        {
            return (bool)GetStateValue("Modal") ? CloseModalView() : CloseView();
        }
    }
}
