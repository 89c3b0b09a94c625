/*
 * Code-behind for the record result info viewer page, declaring edit boxes for review,
 * application, inspection type, inspection number and location, a tab pane with problems,
 * attachments and inspection details tabs, two buttons and a navigation bar. Its only logic sets
 * the header title during initialization and attaches an empty Load handler.
 */
namespace Welririx.CDR.Project {
    using System;
    using System.ComponentModel;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;

    public class ProjInspectionRecordResult : InfoViewerPage {
        protected GroupBox GroupBox1;
        protected EditBox ebReviewNo;
        protected EditBox ebApplicationNumber;
        protected EditBox ebInspectionType;
        protected TabPane tpResultInfo;
        protected Welririx.UI.Web.Controls.TabPage tpgProblems;
        protected EditBox ebInspectionNo;
        protected Welririx.UI.Web.Controls.TabPage tpgAttachments;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected EditBox ebLocation;
        protected Welririx.UI.Web.Controls.TabPage tpgInspectionDetailsPage;
        protected NavigationBar nbProjInspectionRecordResult;

        private void Page_Load(object sender, System.EventArgs e) {
        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent runs first so the header title and Load handler are set before the
        /// base initialization proceeds.
        /// </summary>
        override protected void OnInit(EventArgs e) {
            InitializeComponent();
            base.OnInit(e);
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.HeaderTitle = "Project Inspection - Record Result InfoViewer";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
