/*
 * Declares a user control that exposes one grid and two of its grid columns as protected fields
 * for its markup, and subscribes a load handler that does nothing.
 */
namespace Welririx.CDR.Project {
    
    
    /// <summary>
    ///ProjInspApplicationDetailsControl 的类。
    ///</summary>
    public class ProjInspApplicationDetails : global::System.Web.UI.UserControl {
        
        /// <summary>
        ///gcKey 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.GridColumn gcKey;
        
        /// <summary>
        ///gridColumn1 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.GridColumn gridColumn1;
        
        /// <summary>
        ///gridApplicationDetails 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.Grid gridApplicationDetails;
        
        public ProjInspApplicationDetails() {
        }
        
        private void Page_Load(object sender, global::System.EventArgs e) {
        }
        
        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the Load subscription exists before base
        /// initialization and the page's Load phase; the handler itself has no body.
        /// </summary>
        protected override void OnInit(global::System.EventArgs e) {
            InitializeComponent();
            base.OnInit(e);
        }
        
        private void InitializeComponent() {
            this.Load += new global::System.EventHandler(this.Page_Load);
        }
    }
}
