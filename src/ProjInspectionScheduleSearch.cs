/*
 * Code-behind for the search control of project inspection scheduling. It declares the controls
 * for application criteria, inspection criteria, the schedule-date range, unscheduled-only and
 * unassigned-only filters, a results grid and a map. ASP.NET binds each protected field to the
 * markup control with the same ID. Page_Load is attached during Init and does nothing, so all
 * search behaviour comes from the controls and their hosting code.
 */
using System;

using Welririx.CDR;
using Welririx.CDR.OAInterfaces;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.CDRUI;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Abstract, so it is used only as the base of the markup-generated user control class.
	/// </summary>
	public abstract class ProjInspectionScheduleSearch : System.Web.UI.UserControl
	{

        #region Protected Member Variables		
        protected EditBox ebApplType;
		protected EditBox ebPriority;
		protected GroupBox gbAPSearchCriteria;
		protected NavigationBar nbSearchProjAppl;
		protected EditBox ebApNumber;
		protected GroupBox gbInspSearchCriteria;
		protected EditBox ebInspType;
		protected EditBox ebAssignedTo;
		/// <summary>
		/// One control holds both ends of the schedule-date range.
		/// </summary>
		protected SearchRange srScheduleDate;
		protected CheckBox cbUnscheduledOnly;
		protected CheckBox cbUnassignedOnly;
		protected Welririx.UI.Web.Controls.EditBox ebSupervisor;
        protected Welririx.UI.Web.Controls.EditBox ebAddrArea;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer2;

		protected Welririx.UI.Web.Controls.Label lblAddress;
		protected Welririx.UI.Web.Controls.SearchGridLayout RG;
        protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;
        protected Welririx.UI.Web.Controls.GridColumn gcAppType;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicationType;
		protected Welririx.UI.Web.Controls.Grid gProjInspections;

        #endregion
			
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so Page_Load is attached before the base
		/// Init handling.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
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
