/*
 * Declares a user control that exposes the inspection code-violations grid as a protected field
 * for its markup, and subscribes a load handler that does nothing during initialization.
 */
namespace Welririx.CDR.Project {
    
    
    /// <summary>
    ///ProjInspectionCodeViolationGridControl 的类。
    ///</summary>
    public class ProjInspectionCodeViolationGrid : global::System.Web.UI.UserControl {
        
        /// <summary>
        ///gInspCodeViols 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.Grid gInspCodeViols;
        
        public ProjInspectionCodeViolationGrid() {
        }
        
        private void Page_Load(object sender, global::System.EventArgs e) {
        }
        
        protected override void OnInit(global::System.EventArgs e) {
            InitializeComponent();
            base.OnInit(e);
        }
        
        private void InitializeComponent() {
            this.Load += new global::System.EventHandler(this.Page_Load);
        }
    }
}
