namespace Welririx.CDR.Project {
    
    
    /// <summary>
    ///ProjInspectionDetailLog 的类。
    ///</summary>
    public class ProjInspectionDetailLog : global::Welririx.UI.Web.Controls.Page {
        
        /// <summary>
        ///ebDescription 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.EditBox ebDescription;
        
        /// <summary>
        ///nbDetail 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.NavigationBar nbDetail;
        
        /// <summary>
        ///GroupBox1 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.GroupBox GroupBox1;
        
        /// <summary>
        ///gridColumn1 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.GridColumn gridColumn1;
        
        /// <summary>
        ///gridColumn2 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.GridColumn gridColumn2;
        
        /// <summary>
        ///gridColumn3 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.GridColumn gridColumn3;
        
        /// <summary>
        ///button1 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.Button button1;
        
        /// <summary>
        ///gDetailsLog 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.Grid gDetailsLog;
        
        /// <summary>
        /// Page for an inspection detail's change log, with description box, log grid and its three
        /// columns; the applet below fills it.
        /// </summary>
        public ProjInspectionDetailLog() {
        }
        
        private void Page_Load(object sender, global::System.EventArgs e) {
        }
        
        /// <summary>
        /// Load handler is attached before base.OnInit, as in the other designer files.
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
