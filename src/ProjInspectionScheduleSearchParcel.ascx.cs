/*
 * Code-behind for the parcel variant of the inspection schedule search form, which the search
 * applet loads when the template setup's property option is application location. It declares the
 * form's search fields, checkboxes and results grid, and attaches an empty load handler. The
 * applet finds these controls by name suffix, so renaming them breaks its search and scheduling
 * steps.
 */
#region using statements
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Data;
#endregion
namespace Welririx.CDR.Project
{
    /// <summary>
    /// ProjInspectionScheduleSearchParcel.
    /// </summary>
    public abstract class ProjInspectionScheduleSearchParcel : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.NavigationBar nbSearchProjAppl;
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        protected Welririx.UI.Web.Controls.EditBox ebApplType;
        protected Welririx.UI.Web.Controls.EditBox ebPriority;
        protected Welririx.UI.Web.Controls.EditBox ebParcel;
        protected Welririx.UI.Web.Controls.EditBox ebParcelArea;
        protected Welririx.UI.Web.Controls.GroupBox gbAPSearchCriteria;
        /// <summary>
        /// InspectionAppTypePopupClosed writes the chosen InspectionType.Code into the first
        /// control whose key contains this name.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebInspType;
        protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
        protected Welririx.UI.Web.Controls.EditBox ebSupervisor;
        protected Welririx.UI.Web.Controls.SearchRange srScheduleDate;
        protected Welririx.UI.Web.Controls.EditBox ebInspResult;
        /// <summary>
        /// When checked, PerformSearch adds an Inspection.IsScheduled equals "N" filter.
        /// </summary>
        protected Welririx.UI.Web.Controls.CheckBox cbUnscheduledOnly;
        /// <summary>
        /// When checked, PerformSearch adds an Inspection.IsAssigned equals "N" filter.
        /// </summary>
        protected Welririx.UI.Web.Controls.CheckBox cbUnassignedOnly;
        protected Welririx.UI.Web.Controls.GroupBox gbInspSearchCriteria;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.SearchGridLayout RG;
        /// <summary>
        /// GetSelectedInspections reads the Inspection.InspectionKey cell of each selected row here
        /// to build the keys passed to the scheduling applet.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gProjInspections;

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
            // InitializeComponent runs first, so the Load handler is attached before base
            // initialization.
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
