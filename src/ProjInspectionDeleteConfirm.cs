/*
 * Declares a page that exposes a navigation bar, a group box and a delete-confirm text button as
 * protected fields. Initialization fixes the page ID and subscribes a load handler that does
 * nothing.
 */
namespace Welririx.CDR.Project {
    
    
    /// <summary>
    ///ProjInspectionDeleteConfirm 的类。
    ///</summary>
    public class ProjInspectionDeleteConfirm : global::Welririx.UI.Web.Controls.Page {
        
        /// <summary>
        ///NavigationBar1 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        
        /// <summary>
        ///GroupBox1 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.GroupBox GroupBox1;
        
        /// <summary>
        ///tbProjDeleteConfirm 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.TextButton tbProjDeleteConfirm;
        
        public ProjInspectionDeleteConfirm() {
        }
        
        private void Page_Load(object sender, global::System.EventArgs e) {
        }
        
        /// <summary>
        /// InitializeComponent runs first, so the page ID and the Load handler are set before base
        /// initialization.
        /// </summary>
        protected override void OnInit(global::System.EventArgs e) {
            InitializeComponent();
            base.OnInit(e);
        }
        
        private void InitializeComponent() {
            this.ID = "ProjInspectionDeleteConfirm";
            this.Load += new global::System.EventHandler(this.Page_Load);
        }
    }
}
