using System;

using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Summary description for ProjInspectionSchedule.
	/// </summary>
	public class ProjInspectionSchedule : Welririx.UI.Web.Controls.Page
	{
		#region Protected Member Variables
		protected EditBox ebCallDateTime;
		protected EditBox ebScheduledDateTime;
		protected EditBox ebTimePreference;
		protected EditBox ebAssignedTo;
		protected HTMLComments hcComments;
		protected GroupBox Groupbox2;
		protected GroupBox Groupbox5;
		protected GroupBox Groupbox1;
		protected CheckBox cbComments;
		protected CheckBox cbAssignedTo;
		protected CheckBox cbTimePref;
		protected CheckBox cbScheduleDate;
		protected CheckBox cbCallDate;
		protected NavigationBar nbProjInspSchedule;
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so that the Load handler is wired before the
		/// page's lifecycle events fire.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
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
