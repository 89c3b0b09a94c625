using System;

namespace Welririx.CDR.Project
{
    using System.Web.UI;
    using Welririx.UI.Web.Controls;

    /// <summary>
    ///		Summary description for CDR_Project_ProjInspectionRecordResultSearch.
    /// </summary>
    public abstract class ProjInspectionRecordResultSearch : UserControl
    {
        /// <summary>
        /// These fields are bound by ID to controls in the matching .ascx markup, so renaming one
        /// without the markup leaves it null.
        /// </summary>
        protected Button button2;
        protected Button button3;
        protected Button button4;
        protected Button button5;
        protected GroupBox gbSearchCriteria;
        protected NavigationBar NavigationBar1;
        protected GridColumn gcReviewDueDate;
        protected EditBox ebInspector;
        protected Grid gProjInspections;
        protected GridColumn gcInspTypeNo;
        protected SearchGridLayout RG;
        protected EditBox ebGroupName;
        protected Button button1;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        #region Web Form Designer generated code

        /// <summary>
        /// InitializeComponent runs before base.OnInit so the Load handler is attached before the
        /// base initialization raises any events that depend on it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // Keep this call after InitializeComponent; moving it first would let base
            // initialization run with no Load handler wired.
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
