/*
 * Declares a user control with no child fields; its only behavior is subscribing a load handler
 * that does nothing.
 */
namespace Welririx.CDR.Project {
    
    
    /// <summary>
    ///ProjInspectionDetailBlankPageControl 的类。
    ///</summary>
    public class ProjInspectionDetailBlankPage : global::System.Web.UI.UserControl {
        
        public ProjInspectionDetailBlankPage() {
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
