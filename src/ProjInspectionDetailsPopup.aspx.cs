namespace Welririx.CDR.Project {
    using System;
    using System.ComponentModel;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.Core.Data.Paging;
    using Welririx.Core; 
    using Welririx.UI.Web.Controls;
    
    /// <summary>
    /// Page that hosts the inspection detail type grid; the grid and navigation bar ids must match
    /// the ids the applet looks up by string.
    /// </summary>
    public class ProjInspectionDetailsPopup : Page {
        protected GridColumn intName;
        protected NavigationBar PageNavBar;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected GridColumn gridColumn1;
        protected GridColumn gridColumn2;
        protected GridColumn gridColumn3;
        protected GridColumn gridColumn4;
        protected GridColumn gridColumn5;
        protected Grid InspectionDetailTypeGrid;
        protected GridColumn gridColumn6;

        private void Page_Load(object sender, System.EventArgs e) {
        }
        #region Web Form Designer generated code

        /// <summary>
        /// InitializeComponent runs before base.OnInit so the Load handler is wired before the page
        /// raises Load.
        /// </summary>
        override protected void OnInit(EventArgs e) {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
