/*
 * Declares an abstract popup user control that exposes a group box, two edit boxes, a search grid
 * layout and a grid with one column as protected fields for its markup. Initialization only
 * subscribes a load handler that does nothing.
 */
namespace Welririx.CDR.Project {
    
    
    /// <summary>
    ///ProjInspectionAppTypePopupControl 的类。
    ///</summary>
    public abstract class ProjInspectionAppTypePopup : global::System.Web.UI.UserControl {
        
        /// <summary>
        ///GroupBox1 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.GroupBox GroupBox1;
        
        /// <summary>
        ///Editbox1 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.EditBox Editbox1;
        
        /// <summary>
        ///Editbox2 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.EditBox Editbox2;
        
        /// <summary>
        ///gridColumn1 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.GridColumn gridColumn1;
        
        /// <summary>
        ///SearchGridLayout1 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
        
        /// <summary>
        ///gdSearch 控件。
        ///</summary>
        protected global::Welririx.UI.Web.Controls.Grid gdSearch;
        
        /// <summary>
        /// The constructor is protected because the class is abstract; only derived controls can be
        /// created from it.
        /// </summary>
        protected ProjInspectionAppTypePopup() {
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
