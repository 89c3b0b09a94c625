/*
 * Page code-behind for an inspection record: edit boxes for inspection dates, result, hours,
 * odometer start and stop, and a same-trip number, plus a group box, navigation bar and control
 * container. OnInit wires the Load and result-date TextChanged events; both handlers have empty
 * bodies.
 */
using System;

namespace Welririx.CDR.Project
{
	public class ProjInspectionRecordResultGroup : Welririx.UI.Web.Controls.Page
{
	protected Welririx.UI.Web.Controls.EditBox ebInspBy;
	protected Welririx.UI.Web.Controls.EditBox ebInspStartedDate;
	protected Welririx.UI.Web.Controls.EditBox ebInspComplDate;
	protected Welririx.UI.Web.Controls.EditBox ebInspResult;
	protected Welririx.UI.Web.Controls.EditBox ebInspResultDate;
	protected Welririx.UI.Web.Controls.EditBox ebInspHrs;
	protected Welririx.UI.Web.Controls.EditBox ebInspOdometerStart;
	protected Welririx.UI.Web.Controls.EditBox ebInspOdometerStop;
	protected Welririx.UI.Web.Controls.UserControlContainer uccSwap;
	protected Welririx.UI.Web.Controls.GroupBox gbMain;
	protected Welririx.UI.Web.Controls.NavigationBar nbInspectionResults;
	protected Welririx.UI.Web.Controls.EditBox ebSameTripInspNo;
		
	private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
			{
   			// Runs before base.OnInit so the Load subscription is in place before the base class's
   			// initialization continues.
   			InitializeComponent();
			base.OnInit(e);
			}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			((System.Web.UI.WebControls.TextBox)(this.ebInspResultDate)).TextChanged += new System.EventHandler(this.ebInspResultDate_TextChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Reached through the TextBox cast in InitializeComponent; in ASP.NET, TextChanged is
		/// raised on a postback when the submitted text differs from the prior value.
		/// </summary>
		private void ebInspResultDate_TextChanged(object sender, System.EventArgs e)
		{
		}	
	}	
}
