namespace Welririx.CDR.Project {
    using System;
    using System.ComponentModel;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// Tab shown in place of inspection content when access is lacking; it has no behavior of its
    /// own.
    /// </summary>
    public abstract class ProjInspectionNoAccessTab : System.Web.UI.UserControl {

        private void Page_Load(object sender, System.EventArgs e) {
        }

        #region Web Form Designer generated code
        /// <summary>
        /// Wires Page_Load before base.OnInit raises the control's init stage.
        /// </summary>
        override protected void OnInit(EventArgs e) {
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
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
