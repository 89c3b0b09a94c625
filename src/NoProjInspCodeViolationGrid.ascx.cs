namespace Welririx.CDR.Project
{
	using System;
	using Welririx.CDR;
	using Welririx.UI.Web.Objects;
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Summary description for NoProjInspCodeViolation.
	/// </summary>
	public abstract class NoProjInspCodeViolationGrid : System.Web.UI.UserControl
	{
		/// <summary>
		/// Shown in place of the code-violation grid; the control has no logic of its own.
		/// </summary>
		protected Welririx.UI.Web.Controls.Label Label1;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Wires up Page_Load before base.OnInit raises Init for the control.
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
