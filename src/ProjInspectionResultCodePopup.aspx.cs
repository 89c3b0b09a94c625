using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// View for ProjInspectionResultCode
    /// </summary>
    public class ProjInspectionResultCodePopup : Page
    {
        #region Web Form Designer generated code

        protected EditBox ebResultCode;
        protected EditBox ebCodeDesc;
        protected CheckBox ckEffectiveOnly;
        protected Grid gInspResult;
        protected NavigationBar NBProjInspectionResultCodePopup;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Set in Page_Load too, so the title stays in place even if something changes it
            // between init and load.
            this.HeaderTitle = "ProjectApplicationInspectionApplet";
        }

        /// <summary>
        /// Initializes the Inspection Page
        /// </summary>
        /// <param name="e">Event Args E</param>
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //

            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.HeaderTitle = "ProjectApplicationInspectionApplet";
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion
    }
}
