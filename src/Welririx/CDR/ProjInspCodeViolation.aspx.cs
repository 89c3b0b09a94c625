namespace Welririx.CDR
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.CDR;
	using Welririx.UI.Web.Objects;
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Summary description for ProjInspCodeViolation.
	/// </summary>
	public class ProjInspCodeViolation : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Page fields bound by name to controls in the markup; renaming a field without the markup
		/// breaks the binding.
		/// </summary>
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments2;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox5;
		protected Welririx.UI.Web.Controls.EditBox ebCodeViolStatusDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebCodeViolStatus;
		protected Welririx.UI.Web.Controls.EditBox ebCodeViolDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebCodeViolation;
        protected Welririx.UI.Web.Controls.EditBox ebLocation;
        protected Welririx.UI.Web.Controls.NavigationBar NBBldgConditions;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Handlers are attached before base.OnInit; Page_Load has no body.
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
