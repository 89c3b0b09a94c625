#region using statements
using System;
using Welririx.UI.Web.Controls;
#endregion
namespace Welririx.CDR.Project
{
    /// <summary>
    /// ProjInspectionTypePopup.
    /// </summary>
    public abstract class ProjInspectionTypePopup : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
        /// <summary>
        /// Field names must match the control IDs in the popup markup so ASP.NET binds them.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gcApplKey;
        protected Welririx.UI.Web.Controls.Grid gdSearch;
        protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
        /// <summary>
        /// Holds the type code prefix typed by the user.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebInspType;
        /// <summary>
        /// The popup applet reads this by its decorated name. When it is checked, or absent, only
        /// types effective today are listed.
        /// </summary>
        protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;
        protected Welririx.UI.Web.Controls.SearchGridLayout RG;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn6;

        /// <summary>
        /// Page_Load.
        /// </summary>
        /// <param name="sender">Calling object.</param>
        /// <param name="e">Event Arguements.</param>
        private void Page_Load(object sender, EventArgs e)
        {
        }
        #region Web Form Designer generated code
        /// <summary>
        /// OnInit.
        /// </summary>
        /// <param name="e">Event Arguements.</param>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first, so the Load handler is attached before the base
            // init.
            base.OnInit(e);
        }
        
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    

            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
    }
}
