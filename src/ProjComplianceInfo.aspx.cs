namespace Welririx.CDR.Project
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.CDR;
	using Welririx.UI.Web.Objects;
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Summary description for ProjComplianceInfo.
	/// </summary>
	public class ProjComplianceInfo : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.TextTemplate ttComplianceInfo;
		protected Welririx.UI.Web.Controls.EditBox EBViolationStatus;
		protected Welririx.UI.Web.Controls.EditBox EBStatusDateTime;
		protected Welririx.UI.Web.Controls.NavigationBar NBProjComplianceInfo;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Set both here and in InitializeComponent, so the title holds at both init and load.
			HeaderTitle = "Compliance Information";
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must run before base.OnInit so the Load handler is attached.
		/// </summary>
		protected override void OnInit(EventArgs e)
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
			HeaderTitle = "Compliance Information";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
