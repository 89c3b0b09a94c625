#region Using Directives

using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using System.Web.UI;

#endregion // Using Directives

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Applet to UI Info Viewer to add an inspection results.
	/// </summary>
	public class ProjInspectionRecordResultApplet : InfoViewerApplet
	{
		private const string m_Inspection = "Inspection";
		private const string ApplicationDetailMoniker = "Welririx.CDR.Project.ApplicationDetail";
		private const string ReviewDetailMoniker = "Welririx.CDR.Project.ReviewDetail";
		private const string ApplicationDetailsPopupAppletMoniker = "Welririx.CDR.Project.ProjApplicationDetailsPopupApplet";
		private const string ReviewDetailsPopupAppletMoniker = "Welririx.CDR.Project.ProjReviewDetailsPopupApplet";
		private const string InspectionDetailsPopupAppletMoniker = "Welririx.CDR.Project.ProjInspectionDetailsPopupApplet";
		private const string InspectionDetailMoniker = "Welririx.CDR.Project.InspectionDetail";
		private const string m_ProjInspection = "Inspection";
		private const string m_ProjReInspection = "ReInspection";
		private const string m_ProjComplianceInfo = "InspectionCodeViolation";
		private const int m_nActionAdd = 1;
		private const int m_nActionUpd = 2;
		private const string UPDATED = "Updated";

		public ProjInspectionRecordResultApplet()
			: base()
		{
		}

		#region Properties

		private string InitialValue
		{
			get
			{
				return this.VContext.InstanceId + "_InfoViewerInitVal";
			}
		}

		/// <summary>
		/// Session key for Component Name.
		/// </summary>
		public string ComponentName
		{
			get
			{
				return this.VContext.InstanceId + "_InfoViewerComponentName";
			}
		}

		private string GridName
		{
			get
			{
				return this.VContext.InstanceId + "_InfoViewerGridName";
			}
		}

		private string ZoomColumn
		{
			get
			{
				return this.VContext.InstanceId + "_LastZoomColumn";
			}
		}

		/// <summary>
		/// PageUrl
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return this.PagePath + "/" + "ProjInspectionRecordResult.aspx";
			}
		}

		/// <summary>
		/// Session variable prefix for popup information.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return this.VContext.InstanceId + "_SOURCE";
			}
		}

		/// <summary>
		/// The current application type and inspection type, separated by a slash.
		/// </summary>
		protected string CurrentInspType
		{
			get
			{
				return (string)this.GetStateValue("CurrentInspType");
			}

			set
			{
				this.SaveStateValue("CurrentInspType", value);
			}
		}

		/// <summary>
		/// The access type for this applet.
		/// </summary>
		public String AccessType
		{
			get
			{
				return "InspRecordResult";
			}
		}

		/// <summary>
		/// The complete access path calculated from the application type and inspection type.
		/// </summary>
		public String BaseAccessPath
		{
			get
			{
				//Base the access on the current InspectionType.
				if (CurrentInspType != null)
				{
					// CurrentInspType holds two parts joined by a slash, as
					// SetAccessFromInspectionType builds it, so both indexes exist only when the
					// stored value has a slash.
					string inspType = CurrentInspType.Split('/')[0];
					string apType = CurrentInspType.Split('/')[1];

					return "CDR/Project/Application Types/" + inspType + "/Inspection/" + apType + "/" + "Record Inspection Results/";
				}
				else
				{
					return null;
				}
			}
		}

		private string InitialResultCode
		{
			get
			{
				if (GetStateValue("InitialResultCode") == null)
					return "";
				else
					return GetStateValue("InitialResultCode").ToString();
			}
			set
			{
				SaveStateValue("InitialResultCode", value);
			}
		}

		#endregion

		#region Infrastructure

		#region Retrieve and Save State Setting
		/// <summary>
		/// Retrieves state settings.
		/// </summary>
		/// <returns>The result of the operation.</returns>
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			return result;
		}

		/// <summary>
		/// Saves state settings.
		/// </summary>
		/// <param name="final">If saves are final.</param>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}
		#endregion

		/// <summary>
		/// Clean up when performing save.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// Clears every state value and session key this applet sets, so a reused instance id
			// starts clean.
			base.CleanUpStateSettings();

			this.ClearStateValue("CurrentPage");
			this.ClearStateValue("CurrentInspType");

			this.ClearStateValue("InfoViewerGridName");
			this.ClearStateValue("InfoViewerInitVal");
			this.ClearStateValue("InfoViewerComponentName");
			this.ClearStateValue("LastZoomColumn");
			this.ClearStateValue("IsZoomView");

			this.ClearStateValue(UPDATED);
			this.ClearStateValue("CurrentAction");
			this.ClearStateValue("InitialResultCode");

			this.VContext.Session.Remove(this.SessionPopupSource);
			this.VContext.Session.Remove(this.GridName);
			this.VContext.Session.Remove(this.ZoomColumn);
			this.VContext.Session.Remove(this.ComponentName);
			this.VContext.Session.Remove(this.InitialValue);
		}
		#endregion // Infrastructure

		#region Overridden Methods

		/// <summary>
		/// Set default values on page.
		/// </summary>
		/// <returns>The result of the operation.</returns>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			this.PageValidationMode = PageValidationMode.SuppressPageValidationAdd;
			
			try
			{
				result = base.SetDefaultValues();

                if (this.CompList != null)
                {
                    this.CompList.Clear();
                }

				// Three components are registered under fixed ids: the inspection, its
				// re-inspection, and compliance information. Other methods look them up by these
				// ids.
				IInspection iProjInspection = (IInspection)ServerApplication.NewComponent("Welririx.CDR.Project.Inspection", null, this.CurrentUser);
				if (iProjInspection != null)
				{
					this.CompList.Add(iProjInspection, "Inspection");
				}
	
				IInspection iProjInspectionRe = (IInspection)ServerApplication.NewComponent("Welririx.CDR.Project.Inspection", null, this.CurrentUser);
				if (iProjInspectionRe != null)
				{
					this.CompList.Add(iProjInspectionRe, m_ProjReInspection);
				}

				IInspectionCodeViolation iProjInspCompInfo = (IInspectionCodeViolation)ServerApplication.NewComponent("Welririx.CDR.Project.InspectionCodeViolation", null, this.CurrentUser);
				if (iProjInspCompInfo != null)
				{
					this.CompList.Add(iProjInspCompInfo, m_ProjComplianceInfo);
				}
				
				// UPDATED starts false. It is returned to the caller on close to tell whether
				// anything was saved.
				this.SaveStateValue(UPDATED, false);
			}
			catch (Exception e)
			{
				this.OpenErrorBox(e);
			}

			//Done
			return result;
		}

		private Result DisableSaveButton(bool Disable)
		{
			Result result = Result.Success;
			// Both the assign and save-and-close buttons are switched together.
			result += this.Page.AddCommand(new CmdSetInternalButtonDisabled("nbProjInspectionRecordResult", "btnAssignInspection", Disable));
			result += this.Page.AddCommand(new CmdSetInternalButtonDisabled("nbProjInspectionRecordResult", "btnSaveClose", Disable));
			return result;
		}
		/// <summary>
		/// Searches the control tree depth-first and returns the first navigation bar found, or
		/// null if there is none.
		/// </summary>
		private UI.Web.Controls.NavigationBar findNavBar(System.Web.UI.Control cont)
		{
			if (cont as Welririx.UI.Web.Controls.NavigationBar != null)
			{
				return cont as Welririx.UI.Web.Controls.NavigationBar;
			}
			if (cont.HasControls())
			{
				for (int i = 0; i < cont.Controls.Count; i++)
				{
					Welririx.UI.Web.Controls.NavigationBar nav = findNavBar(cont.Controls[i]);
					if (nav != null)
						return nav;
				}
			}
			return null;
		}

		private Result ReloadAttachments()
		{
			Result result = Result.Success;
			result = FillTab("tpResultInfo", "Attachments", PagePath + "/ProjInspViewerAttachmentsTab.ascx");
			return result;
		}

		private Result ReloadLog()
		{
			Result result = Result.Success;
			result = FillTab("tpResultInfo", "Log", PagePath + "/ProjInspViewerAttachmentsTab.ascx");
			return result;
		}

		/// <summary>
		/// Handles any post page initialization load functionality.
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			string sCurrentPage  = "";
			sCurrentPage = (string)GetStateValue("CurrentPage");
			// The current page name decides the setup. The record-results page loads tabs and
			// rights, while the re-inspection page copies the assigned inspector.
			if ((sCurrentPage.Length > 0) && (sCurrentPage.CompareTo("ProjInspectionRecordResult.aspx") == 0))
			{
				ProjInspectionRecordResult  page = this.VContext.Page as ProjInspectionRecordResult;
				//enable disable buttons
				DisableSaveButton(false);
				TabPane tabPane = (TabPane)page.FindControl("tpResultInfo");

				// Only tab pages bound to this applet get content here, picked by the rule method
				// named on each page.
				foreach (Control ctrl in tabPane.Controls)
				{
					TabPage pgData = ctrl as TabPage;
					//Data Tab
					if (pgData.Moniker == "Welririx.CDR.Project.ProjInspectionRecordResultApplet")
					{
						pgData.AppletId = VContext.InstanceId;
            
						switch (pgData.Method)
						{
							case "Rule_swpResults":
								result = pgData.LoadContent("" + PagePath + "/ProjInspRecResultsTabResults.ascx");
								break;
							case "Rule_swpCodeViolations":
								result = pgData.LoadContent("" + PagePath + "/ProjInspRecResultsTabCodeViols.ascx");
								break;
							case "Rule_swpConditions":
								result = pgData.LoadContent("" + PagePath + "/ProjInspRecResultsTabConditions.ascx");
								break;
							default:
								break;
						}
					}
        
				}

				//Initialize base (from FieldAccessComponentApplet).
				result += base.InitialLoad();

				if (result.IsSuccess)
				{
					// The result code at load time is kept so later steps can compare against the
					// starting value.
					IInspection activeInspection = (IInspection)CompList.GetByID(m_ProjInspection);
					if (activeInspection != null)
					{
						InitialResultCode = activeInspection.InspectionResult.Code;
					}
				}
				//Set Tab Access
				result += SetAccessFromInspectionType(false);
			}
			else if ((sCurrentPage.Length > 0) && (sCurrentPage.CompareTo("ProjReInspection.aspx") == 0))
			{
				IInspection activeInspection = (IInspection)CompList.GetByID(m_ProjInspection);
				IInspection activeReInspection = (IInspection)CompList.GetByID(m_ProjReInspection);
				if (activeInspection != null && activeReInspection != null)
				{
					IEmployee iAssignedInspector = null;
					result = activeInspection.ProjectApplication.GetAssignedInspector(activeInspection, out iAssignedInspector);
					if (result.IsSuccess && iAssignedInspector != null)
					{
						// A re-inspection defaults to the inspector already assigned to the
						// original inspection.
						activeReInspection.AssignedTo = iAssignedInspector;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Performs any post initialization operations for Info Viewer
		/// </summary>
		/// <param name="key">The Primary Key.</param>
		/// <param name="componentName">The Project Application Component.</param>
		/// <returns></returns>
		public override Result InitInfoViewer(object key, string componentName)
		{
			SaveStateValue("InfoViewerGridName", GetDecoratedName("gProjInspections"));
			SaveStateValue("InfoViewerInitVal", key);
      SaveStateValue("InfoViewerComponentName", componentName);
      
			SaveStateValue("LastZoomColumn", "Inspection.InspectionKey");
        
			return Result.Success;
		}

		/// <summary>
		/// Initializes the view.
		/// </summary>
		/// <param name="objKey">The Primary Key.</param>
		/// <returns>The result of the operation.</returns>
		public override Result InitView(object objKey)
		{
			Result result = Result.Success;

			try
			{
				// The key must be a boxed int. Any other type throws and is reported through the
				// error box.
				int lKey = (int)objKey;

				if (GetStateValue("IsZoomView") == null)
				{
					SaveStateValue("IsZoomView", false);
				}

				//Prepare variables
				InitInfoViewer(lKey, m_Inspection);

				//Load appropriate components
				IInspection   projInspection     = (IInspection) CompList.GetByID(m_Inspection);

				//Setup and perform the load
				projInspection.InspectionKey        = lKey;
				projInspection.ProcessCollectionsRecursively = true;


				result = projInspection.LoadByKey();

				if (result.IsSuccess)
				{
					// The parent application is loaded only for keys above 1, matching the check
					// in OnProjectViewer.
					if (projInspection.ProjectApplication.ProjectApplicationKey > 1)
						projInspection.ProjectApplication.LoadByKey();
          

					//Open the modal view
					result = OpenWindow(PagePath+"/ProjInspectionRecordResult.aspx", 800, 636);
					SaveStateValue("CurrentPage", "ProjInspectionRecordResult.aspx");

				}
				else
				{
					throw new Exception(result.Description);
				}
			}
			catch (Exception exceptionError)
			{
				this.OpenErrorBox(exceptionError);
			}

			return result;
		}

		/// <summary>
		/// Update Dependent applets
		/// </summary>
		/// <param name="oParam"></param>
		/// <returns></returns>
		public Result InitView(object[] oParam)
		{
			Result result = Result.Success;

			if (oParam != null)
			{
				// A second element, when present, must be a bool and sets zoom/view mode. The
				// first element must be a boxed int key.
				if (oParam.Length == 2)
				{
					//oParma[1] contains "IsZoomView" which used in View mode
					SaveStateValue("IsZoomView", (bool)oParam[1]);
				}
				result = InitView((object)(int)oParam[0]);
			}
			else
			{
				// With no parameters there is no inspection to show, so an error result is
				// returned without opening the window.
				result = new Result(3607001, ResultSeverity.Error, "No Inspection Key Provided");
			}

			return result;
		}
		#endregion // Overridden Functions

		#region Applet Rule API Functions

		/// <summary>
		/// Fetches details for an inspection.
		/// </summary>
		/// <param name="keys">The tab to fill as the first element.</param>
		/// <returns>The result of the operation.</returns>
		public Result Rule_swpInspectionDetails(params Object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/ProjInspectionViewerDetails.ascx");

			if (result.IsSuccess)
			{
				result = SetAccessOnInspectionDetailArea();
			}
    
			return result;
		}

		/// <summary>
		/// Fetches application details tab.
		/// </summary>
		/// <param name="keys">The tab to fill as the first element.</param>
		/// <returns>The result of the operation.</returns>
		public Result Rule_swpApplicationDetails(params Object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/ProjInspectionApplicationDetails.ascx");

			if (result.IsSuccess)
			{
				result = SetAccessOnApplicationDetailArea();
			}
    
			return result;
		}

		/// <summary>
		/// Fetches results information.
		/// </summary>
		/// <param name="keys">The tab to fill as the first element.</param>
		/// <returns>The result of the operation.</returns>
		public Result Rule_swpResults(params Object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/ProjInspRecResultsTabResults.ascx");
			
			return result;
		}

		/// <summary>
		/// Fetches comments information.
		/// </summary>
		/// <param name="keys">The tab to fill as the first element.</param>
		/// <returns>The result of the operation.</returns>
		public Result Rule_swpComments(params Object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/ProjInspRecResultsTabComments.ascx");

			return result;
		}

		/// <summary>
		/// Fetches code violation information.
		/// </summary>
		/// <param name="keys">The tab to fill as the first element.</param>
		/// <returns>The result of the operation.</returns>
		public Result Rule_swpCodeViolations(params Object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/ProjInspRecResultsTabCodeViols.ascx");

			return result;
		}


		/// <summary>
		/// Fetches log information.
		/// </summary>
		/// <param name="keys">The tab to fill as the first element.</param>
		/// <returns>The result of the operation.</returns>
		public Result Rule_swpLog(params Object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/ProjInspRecResultsTabLog.ascx");

			return result;
		}

		/// <summary>
		/// Fetches conditions information.
		/// </summary>
		/// <param name="keys">The tab to fill as the first element.</param>
		/// <returns>The result of the operation.</returns>
		public Result Rule_swpConditions(params Object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/ProjInspRecResultsTabConditions.ascx");

			return result;
		}

		/// <summary>
		/// Loads attachment information.
		/// </summary>
		/// <param name="keys">The tab to fill as the first element.</param>
		/// <returns>The result of the operation.</returns>
		public Result Rule_swpAttachments(params Object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/ProjInspViewerAttachmentsTab.ascx");
			if (result.IsSuccess)
			{
				SetAccessOnAttachmentArea();
			}

			return result;
		}

		/// <summary>
		/// Handles event to open inspection details popup.
		/// </summary>
		/// <returns>The result of the operation.</returns>
		public Result OnAddInspectionDetail()
		{
			Result result = Result.Success;

			//Get some reference objects
			IInspectionType iInspType = ((IInspection) CompList.GetByID("Inspection")).InspectionType;

			if (iInspType != null)
			{
				this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
				result = base.CallChildApplet(InspectionDetailsPopupAppletMoniker, new EventDelegate(this.OnInspectionDetailPopupClosed), iInspType.InspectionTypeKey);
			}

			return result;
		}

		/// <summary>
		/// Occurs when add inspection details popup is closed.
		/// </summary>
		/// <param name="val">Contains the applet name and the new inspection key as the third element.</param>
		/// <returns>The result of the attachment to the popup window.</returns>
		public Result OnInspectionDetailPopupClosed(params object[] val)
		{
			Result result = Result.Success;
			int nInspTypeKey;

			GridState state = FindGridState("gridInspectionDetails");
			// val[2] carries the chosen detail type key. A shorter array or an empty value means
			// the popup was dismissed without a choice.
			if (state != null && val.Length > 2 && val[2].ToString().Length > 0)
			{
				bool addDetail = false;
        
				nInspTypeKey = Int32.Parse(val[2].ToString());
        
				IInspection inspection = (IInspection) CompList.GetByID("Inspection");
				foreach(IInspectionDetail detail in inspection.InspectionDetails)
				{
					if(detail.InspectionDetailType.InspectionDetailTypeKey == nInspTypeKey)
					{
						// The flag is true when the type already exists on the inspection, and
						// then no duplicate detail is added.
						addDetail = true;
						break;  
					}
				}

				if (!addDetail) 
				{
					IInspectionDetail iDetail = (IInspectionDetail)NewComponent(InspectionDetailMoniker);
					iDetail.InspectionDetailType.InspectionDetailTypeKey = nInspTypeKey;
					iDetail.Inspection.InspectionKey = inspection.InspectionKey;
          
					result = iDetail.AddInspectionDetail();

					if (result.IsSuccess)
					{
						// The detail is added to the in-memory list only after the store succeeds,
						// so the grid never shows an unsaved row.
						inspection.InspectionDetails.Add(iDetail);
						state.Refresh(true);
					}
				}

			}

			return result;

		}

		// Viewer Methods
		/// <summary>
		/// Occurs when previous button is clicked.
		/// </summary>
		/// <param name="val">The Primary Key.</param>
		/// <param name="windowClosed">If window is closed.</param>
		/// <returns>The result of the operation.</returns>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;

			if (!(val is string))
			{
				IInspection inspection = (IInspection) CompList.GetByID("Inspection");
				if (inspection != null)
				{
					inspection.InspectionKey = (int) val;
					inspection.LoadByKey();
					InitialResultCode = inspection.InspectionResult.Code;
				}
				//Set Tab Access
				result += SetAccessFromInspectionType(true);
			}

			result += base.InfoPreviousButtonClicked(val, windowClosed);
			if (result.IsSuccess)
			{
				SetAccessOnAttachmentArea();
			}
			if (result.IsSuccess)
			{
				result = SetAccessOnApplicationDetailArea();
			}
			if (result.IsSuccess)
			{
				result = SetAccessOnInspectionDetailArea();
			}

			return result;
		}

		/// <summary>
		/// Occurs when next button is clicked.
		/// </summary>
		/// <param name="val">The Primary Key.</param>
		/// <param name="windowClosed">If window is closed.</param>
		/// <returns>The result of the operation.</returns>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;

			if (!(val is string))
			{
				IInspection inspection = (IInspection) CompList.GetByID("Inspection");
				if (inspection != null)
				{
					inspection.InspectionKey = (int) val;
					inspection.LoadByKey();
					InitialResultCode = inspection.InspectionResult.Code;
				}
				//Set Tab Access
				result += SetAccessFromInspectionType(true);
			}

			result += base.InfoNextButtonClicked(val, windowClosed);
			if (result.IsSuccess)
			{
				SetAccessOnAttachmentArea();
			}
			if (result.IsSuccess)
			{
				result = SetAccessOnApplicationDetailArea();
			}
			if (result.IsSuccess)
			{
				result = SetAccessOnInspectionDetailArea();
			}

			return result;
		}

		/// <summary>
		/// Occurs when results code v button is clicked.
		/// </summary>
		/// <returns>The result of the operation.</returns>
		public Result OnResultCodePopup()
		{
			Result result = Result.Success;

			IInspectionResult iResultCode = (IInspectionResult) ServerApplication.NewComponent("Welririx.CDR.Project.InspectionResult", null, this.CurrentUser);
		
			if(iResultCode != null)
			{
				iResultCode.Code = (string) GetControlValueContaining("ebInspectionResult");
			}

			IInspection inspection = (IInspection) CompList.GetByID(m_Inspection);
			if(inspection != null)
			{
				this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
				result = base.CallChildApplet("Welririx.CDR.Project.ProjFilterCodePopupApplet", new EventDelegate(this.PopupClosed), CDRFilterCodeGroupType.InspectionResultCode, inspection.InspectionType.InspectionTypeKey, iResultCode.Code);
			}
			return result;
		}
		/// <summary>
		/// Occurs when cancel button is clicked.
		/// </summary>
		public void OnRecordResultCancel()
		{
			CompList.Clear();
			CloseView(); 
		}

		public Result OnCancelClick()
		{
			object[] parms = new object[0];
			// UPDATED must have been stored by SetDefaultValues, because a null here fails the
			// bool unboxing.
			bool updated = (bool)GetStateValue(UPDATED);

			return this.CloseModalView(updated, parms);
		}
		/// <summary>
		/// Occurs when the re-inspection information is ok'ed.
		/// </summary>
		/// <returns>The result of the operation.</returns>
		public Result OnReInspectionOkay()
		{
			Result result = Result.Success;

			bool canCloseView = true;

			if (ValidatePageControls())
			{
				IInspection reInspection = (IInspection)CompList.GetByID(m_ProjReInspection);
				if(reInspection != null)
				{
					// A blank or single-space EmployeeID means unassigned, and the re-inspection
					// is saved as unassigned.
					if (reInspection.AssignedTo != null && ((reInspection.AssignedTo.EmployeeID.Length > 0) && (reInspection.AssignedTo.EmployeeID.CompareTo(" ") != 0)))
					{
						if (reInspection.AssignedTo.IsInspector)
						{
							reInspection.IsAssigned = true;
						}
						else
						{
							// The view stays open so the user can correct a non-inspector
							// assignment.
							canCloseView = false;
							OpenMessageBox("The assigned employee is not an inspector");
						}
					}
					else
					{
						reInspection.IsAssigned = false;
        
					}
					if (canCloseView == true)
					{
            
						SaveStateValue(UPDATED, true);
            
						// Closing calls SaveInspection with no default re-inspection data and
						// without closing the status.
						result = CloseModalView("SaveInspection", false, false);
					}

				}
			}
			return result;
		}

		/// <summary>
		/// Occurs when compliance information is ok'ed.
		/// </summary>
		/// <returns></returns>
		public Result OnComplyOkay()
		{
			Result result = Result.Success;
            
			if (ValidatePageControls())
			{
      
				SaveStateValue(UPDATED, true);

				result = CloseModalView("SaveInspection", false, false);
			}

			return result;
		}

		/// <summary>
		/// Saves an inspection.  Updates the inspection info if a re-inspection is needed.
		/// </summary>
		/// <param name="bUseDefault">Flag (true/false) to use default re-inspection info from inspection type definition. Applicable only if a re-inspection is needed.</param>
		/// <param name="bCloseStatus">Flag (true/false) to close the activity status. Applicable only if a re-inspection is not needed.</param>
		public Result SaveInspection(bool bUseDefault, bool bCloseStatus)
		{
			Result result = Result.Success;

			IInspection inspection = (IInspection) CompList.GetByID(m_ProjInspection);

			IInspection reInspection = (IInspection) CompList.GetByID(m_ProjReInspection);
			IInspectionCodeViolation iProjInspCompInfo = (IInspectionCodeViolation) CompList.GetByID(m_ProjComplianceInfo);

			if (inspection != null && reInspection != null && iProjInspCompInfo != null)
			{
				InitialResultCode = inspection.InspectionResult.Code;

				// The schedule-condition handler runs only when a re-inspection date was entered
				// and the inspection type has a handler key above 1.
				if (reInspection.ScheduledDateTime != NullDefault.DateTimeDefault && inspection.InspectionType.ScheduleConditionFormula.HandlerKey > 1)
				{
					object result1 = null;
					result = ServerApplication.InvokeSpecificEvent(inspection.InspectionType.ScheduleConditionFormula.HandlerKey, this.CurrentUser.UserInfo, out result1, inspection.ProjectApplication, reInspection);
					// Only an explicit boolean false from the handler clears the date. A null
					// result or one of another type leaves the scheduled date as entered.
					if (result.IsSuccess && result1 != null && result1.GetType() == typeof(bool) && !(bool)result1)
					{
						reInspection.ScheduledDateTime = NullDefault.DateTimeDefault;
						string sMessageText = "sNotSchedule";
						string sMessageLabel = LoadLocalString(sMessageText);
						result = OpenMessageBox(sMessageLabel);
					}
				}

				// The outcome is added to any earlier result, so the message-box result from the
				// cleared schedule does not hide a recording failure.
				result += inspection.RecordInspectionResult(reInspection, iProjInspCompInfo);
				
				if (result.IsSuccess)
				{
					result += ToChildApplets();
					if (result.IsSuccess)
					{
						// CurrentAction was stored by OnRecordResultSave before the re-inspection
						// or compliance popup opened. It decides here whether to close the viewer
						// or reload the inspection.
						if (GetStateValue("CurrentAction") != null)
						{
							string CurrentAction = Converter.CastToString(GetStateValue("CurrentAction"));
							if (CurrentAction.Equals("Save&Close"))
							{

								SaveStateValue(UPDATED, true);

								result += OnClose();
							}
							else
							{
								result += inspection.Load();
							}
						}
						else
						{
							result += inspection.Load();
						}
					}
				}
			}

			return result;
		}
		/// <summary>
		/// Occurs on save clicked.
		/// </summary>
		/// <returns></returns>
		public Result OnClickRecordCodeViolationSaveAndClose()
		{
			Result result = Result.Success;

      result += OnRecordResultSave(new object[] { "Save&Close" });
			return result;
		}

		/// <summary>
		/// Occurs when user clicks save.
		/// </summary>
		/// <param name="objValues"></param>
		/// <returns></returns>
		public Result OnRecordResultSave(params object[] objValues)
		{
			Result result = Result.Success;
			string staticMessage = "RecordResultSuccess";

			// Validate Inspection.
			IInspection inspection = (IInspection) CompList.GetByID(m_Inspection);
			if (inspection != null)
			{
				bool cont = true;
				//--validate inspection result code
				if(inspection.InspectionResult.Code.Trim() != "")
				{
					if(!CDRUtils.ValidateFilterCode(CDRProductFamily.Project, CDRFilterCodeGroupType.InspectionResultCode, inspection.InspectionType.InspectionTypeKey, inspection.InspectionResult.Code, this.CurrentUser))
					{
						string sSelectedRow = "Invalid Inspection Result";
						result = base.SetValidationMessage(GetDecoratedName("ebInspectionResult"), sSelectedRow);
						cont = false;
					}
				}

				if (ValidatePageControls())
				{
					if (cont)
					{
						// A blank or single-space EmployeeID counts as no inspector and passes.
						// Only a named employee who is not an inspector is rejected.
						if (inspection.InspectedBy.EmployeeID != null && 
							inspection.InspectedBy.EmployeeID.Length > 0 &&
							inspection.InspectedBy.EmployeeID.CompareTo(" ") != 0 && 
							!inspection.InspectedBy.IsInspector)
						{
							SetValidationMessage(GetDecoratedName("ebInspBy"), "Invalid Inspector");
						}
            else
            {

              string CurrentAction = NullDefault.StringDefault;

              if (objValues != null)
              {
                if (objValues.Length > 0)
                {
                  CurrentAction = Converter.CastToString(objValues[0]);
                  if (CurrentAction.Equals("Save&Close"))
                  {
                    this.SaveStateValue("CurrentAction", "Save&Close");
                  }
                  else
                  {
                    this.SaveStateValue("CurrentAction", "Save");
                  }
                }
              }

              // The user who records the result is always the current employee, regardless of who
              // inspected.
              inspection.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;

              result = inspection.InspectionResult.LoadByKey();

              bool iscodeviol = false;
              if (inspection.GetOpenCodeViolationCount() > 0)
              {
                iscodeviol = true;
              }

              bool IsPartial = false;
              if ((inspection.InspectionResult.CheckForPartial) && (inspection.IsPartial))
              {
                IsPartial = true;
              }

              if (result.IsSuccess)
              {
                // A re-inspection result, or a partial inspection whose result checks for
                // partials, opens a scheduling popup and returns. Recording then finishes later in
                // SaveInspection.
                if ((inspection.InspectionResult.ResultAction == ProjectInspectionResultAction.ReInspection) || (IsPartial))
                {
                  // This is reached only for a partial inspection with a no-re-inspection result.
                  // When open code violations exist and there is no automatic compliance status,
                  // the combined compliance and re-inspection page is used.
                  if ((inspection.InspectionResult.ResultAction == ProjectInspectionResultAction.NoReInspection)
                    && (string.IsNullOrEmpty(inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.Trim()) && (iscodeviol != false)))
                  {
                    result = this.OpenModalWindow(this.PagePath + "/ProjComplianceInfoReInspection.aspx", 700, 636, "Schedule Re-Inspection");
                    SaveStateValue("CurrentPage", "ProjComplianceInfoReInspection.aspx");
                  }
                  else
                  {
                    result = this.OpenModalWindow(this.PagePath + "/ProjReInspection.aspx", 700, 636, "Schedule Re-Inspection");
                    SaveStateValue("CurrentPage", "ProjReInspection.aspx");
                  }
                  return result;
                }
              }

              // With no re-inspection and open code violations, a compliance status must be set,
              // either automatically or by the user.
              if (result.IsSuccess && (inspection.InspectionResult.ResultAction == ProjectInspectionResultAction.NoReInspection) && (iscodeviol != false))
              {
                // If there is no AutoCompliance Code Status, then ask user to pick a Compliance Status
                if ((inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.Length == 0)
                  || (inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.CompareTo(" ") == 0))
                {
                  result = this.OpenModalWindow(this.PagePath + "/ProjComplianceInfo.aspx", 500, 336, "Compliance Information");
                  SaveStateValue("CurrentPage", "ProjComplianceInfo.aspx");
                  return result;
                }
                else
                {
                  // Otherwise, Record Inspection Result and proceed without updating the compliance.
                  // reLoad the inspection code violation.
                  IInspectionCodeViolation iProjInspCompInfo20 = base.NewComponent<IInspectionCodeViolation>();
                  // Initialize the violation with the code violation status from the results.
                  if (iProjInspCompInfo20 != null)
                  {
                    iProjInspCompInfo20.ViolationStatus.Code = inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code;
                    iProjInspCompInfo20.StatusDateTime = DateTime.Now;
                    // No re-inspection is passed here, so only the automatic compliance status is
                    // recorded against the violations.
                    result = inspection.RecordInspectionResult(null, iProjInspCompInfo20);
                    if (result.IsSuccess)
                    {
                      IsClean = true;

                      SaveStateValue(UPDATED, true);

                      if (CurrentAction.Equals("Save&Close"))
                      {
                        result = OnClose();
                      }
                      else
                      {
                        OpenMessageBox(LoadLocalString(staticMessage));
                        result = ReloadInspectionsGrid();
                      }
                    }
                  }
                  else
                  {
                    result = OpenMessageBox("Cannot create InspectionCodeViolation Component");
                  }
                }
              }
              else if (result.IsSuccess)
              {
                // This path has no open violations needing a status, or a result action that needs
                // none, so the result is recorded without re-inspection or compliance data.
                result = inspection.RecordInspectionResult();
                if (result.IsSuccess)
                {
                  result += base.ToChildApplets();
                  IsClean = true;

                  SaveStateValue(UPDATED, true);

                  if (CurrentAction.Equals("Save&Close"))
                  {
                    result += OnClose();
                  }
                  else
                  {
                    OpenMessageBox(LoadLocalString(staticMessage));
                  }
                }
              }
            }
          }
        }
      }

      return result;
    }

    public Result ReloadInspectionsGrid()
    {
      Result result = Result.Success;

      foreach (VisualDelegate vd in ChildDelegates)
      {
        if (vd.Moniker.Equals("Welririx.CDR.Project.ProjInspCodeViolationGridApplet"))
				{
					VisualContext vcChild = new VisualContext(this.VContext.InstanceId, this.VContext.Page, null, vd.AppletID, vd.Moniker, null, null);
					result += VisualApplet.CallEventProc(vcChild, "ReloadInspectionsGrid", null, true);
				}
			}
			return result;
		}

		/// <summary>
		/// Occurs when Same Trip Inspection number popup button is clicked.
		/// </summary>
		/// <returns>The result of the operation.</returns>
		public Result OnProjInspectionPopup()
		{

			Result result = Result.Success;
			//Collect the params
			object[] objPassToPopup = new object[1];
			objPassToPopup[0] = true;

      try
      {
        object value = GetControlValueContaining("ebSameTripInspNo");
        // A same-trip number of exactly 1 is cleared before the popup opens. Any value that does
        // not parse as an integer is also cleared by the catch.
        if (value != null && Converter.CastToString(value).Length > 0 && Int32.Parse(Converter.CastToString(value)) == 1)
        {
          SetControlValueContaining("ebSameTripInspNo", "");
        }
      }
      catch
      {
        SetControlValueContaining("ebSameTripInspNo", "");
      }

			this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
			result = this.CallChildApplet("Welririx.CDR.Project.ProjInspectionPopupApplet", new EventDelegate(this.PopupClosed), objPassToPopup);
			return result;

		}

		/// <summary>
		/// Occurs when popup dialog is closed.
		/// </summary>
		/// <param name="info">The selected results.</param>
		/// <returns>The result of the operation.</returns>
		public Result PopupClosed(params object[] info)
		{
			// A GridState comes back from grid-selection popups, and its selected key is written
			// into the control that opened the popup.
			if (info != null && info.Length > 0 && info[0] is GridState)
			{
				if (VContext.Session[SessionPopupSource] != null)
				{
					// The session source is removed once used, so a later popup close cannot write
					// into a stale control.
					this.PerformToWindow = false;
					string source = (string)VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);

					GridState state = info[0] as GridState;
					if (state.SelectedKey != null)
					{
						return SetControlValue(source, Converter.CastToString(state.SelectedKey));
					}
				}
			}
			else if (info != null && info.Length > 0 && VContext.Session[SessionPopupSource] != null)
			{
				string source = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);

				SetControlValue(source, info[0].ToString());
			}

			return Result.Success;
		}

		/// <summary>
		/// Occurs when project viewer button is clicked.
		/// </summary>
		/// <returns>The result of the operation.</returns>
		public Result OnProjectViewer()
		{
			Result result = Result.Success;

			IInspection iInspection = (IInspection) CompList.GetByID(m_Inspection);
			// Project application keys of 1 or below are treated as no application, so the viewer
			// is not opened.
			if (iInspection != null && iInspection.ProjectApplication.ProjectApplicationKey > 1)
			{
				result = base.CallChildApplet("Welririx.CDR.Project.ProjApplicationViewerApplet", null, iInspection.ProjectApplication.ProjectApplicationKey);
			}
			return result;
		}
		/// <summary>
		/// Closes/dismisses the modal view.
		/// </summary>
		/// <returns>The result of the operation.</returns>
		public Result OnClose()
		{
			object[] _params = new object[1];

			if (_params != null)
			{
				// The caller receives whether any save happened during this view.
				_params[0] = (bool)GetStateValue(UPDATED); 
			}


			return CloseView(true, _params);
		}

  #endregion

  #region Private Functions

    /// <summary>
    /// Return the first GridState object matching the specified ID.
    /// </summary>
    /// <param name="sGridID">The ID of the grid to retrieve.</param>
    /// <returns></returns>
    private GridState FindGridState(string sGridID)
    {
      string sValueKey = "_" + sGridID;
      IDictionaryEnumerator ide = VContext.ControlValues.GetEnumerator();
      while (ide.MoveNext())
      {
        // The grid ID matches either exactly or as a "_"-prefixed suffix inside a decorated
        // control name. The first GridState found is returned.
        if ((ide.Key.ToString() == sGridID) || (ide.Key.ToString().IndexOf(sValueKey) != -1))
        {
          if (ide.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
          {
            return (GridState)ide.Value;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Update application details on an inspection
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public Result UpdateDetailsGrid(params object[] val)
    {
      Result result = Result.Success;

      GridState state = this.FindGridState("gridApplicationDetails");
      if (state != null)
      {
        state.Refresh(true);
      }
      
      return result;
    }

    /// <summary>
    /// Adds an application detail to an inspection.
    /// </summary>
    /// <returns>The result of the operation.</returns>
    public Result OnAddApplicationDetail()
    {
      Result result = Result.Success;

      IProjectApplication iAppl = ((IInspection) CompList.GetByID("Inspection")).ProjectApplication;

      if (iAppl != null)
      {
        this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
        result = base.CallChildApplet(ApplicationDetailsPopupAppletMoniker, new EventDelegate(this.OnApplicationDetailPopupClosed), iAppl.ApplicationType.ApplicationTypeKey, true);
      }

      return result;
    }

    /// <summary>
    /// Creates an application detail when popup is closed.
    /// </summary>
    /// <param name="val">Contains the popup mechanism and the application detail type key when presuccessful.</param>
    /// <returns>The result of the operation.</returns>
    public Result OnApplicationDetailPopupClosed(params object[] val)
    {
      Result result = Result.Success;
      int nApplTypeKey;

      GridState state = FindGridState("gridApplicationDetails");
      // val[2] carries the chosen application detail type key. An empty value means nothing was
      // picked.
      if (state != null && val.Length > 2 && val[2].ToString().Length > 0)
      {
        bool addDetail = false;
        
        nApplTypeKey = Int32.Parse(val[2].ToString());
        
        IProjectApplication appl = ((IInspection) CompList.GetByID("Inspection")).ProjectApplication;
        foreach(IApplicationDetail iDetail in appl.Details)
        {
          if(iDetail.ApplicationDetailType.ApplicationDetailTypeKey == nApplTypeKey)
          {
            // The flag means the detail type already exists, and it prevents adding a duplicate.
            addDetail = true;
            break;  
          }
        }

        if (!addDetail) 
        {
          IApplicationDetail applDetail = (IApplicationDetail)NewComponent(ApplicationDetailMoniker);
          applDetail.ApplicationDetailType.ApplicationDetailTypeKey = nApplTypeKey;
          applDetail.ProjectApplication.ProjectApplicationKey = appl.ProjectApplicationKey;
          
          result = applDetail.AddApplicationDetail();

          if (result.IsSuccess)
          {
            appl.Details.Add(applDetail);
            state.Refresh(true);
          }
        }

      }

      return result;

    }

    /// <summary>
    /// Edits an application detail.
    /// </summary>
    /// <returns>The result of the detail.</returns>
    public Result OnEditApplicationDetail()
    {
      Result result = Result.Success;

      IProjectApplication iAppl = ((IInspection) CompList.GetByID("Inspection")).ProjectApplication;

      if (iAppl != null)
      {
        result = base.CallChildApplet("Welririx.CDR.Project.ProjApplicationDetailApplet", new EventDelegate(this.UpdateDetailsGrid), iAppl);
      }

      return result;
    }

    /// <summary>
    /// Sets security for attachments tab.
    /// </summary>
    /// <returns>The result of the operation.</returns>
    private Result SetAccessOnAttachmentArea()
    {
      Result result = Result.Success;

      string apTypeKey = "";
      string inspTypeKey = "";
      string inspStatus = "";

      IInspection inspection = (IInspection) CompList.GetByID("Inspection");
			if (inspection != null)
			{
        apTypeKey = inspection.ProjectApplication.ApplicationType.ApplicationType;
        inspTypeKey = inspection.InspectionType.Code;
        inspStatus = inspection.ProjectApplication.ProjectApplicationStatus.Code;
      }

      // Access is applied only when the application type, inspection type and status are all
      // non-blank. Otherwise the control keeps its current rights.
      if ((!String.IsNullOrEmpty(apTypeKey.Trim())) && (!String.IsNullOrEmpty(inspTypeKey.Trim())) && (!String.IsNullOrEmpty(inspStatus.Trim())))
      {
        bool bCanView = CurrentUser.HasAccess("CDR", "Project", "Application Types", apTypeKey, "Inspection", inspTypeKey, "Record Inspection Results", "View Attachments", "View Attachments");
        // Each right needs both the type-based path and the status-based path, so either one can
        // deny it.
        bCanView = bCanView & CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Inspection", "Record Inspection Results", "View Attachments", "View", "Status", inspStatus);

        bool bCanDelete = CurrentUser.HasAccess("CDR", "Project", "Application Types", apTypeKey, "Inspection", inspTypeKey, "Record Inspection Results", "View Attachments", "Delete");
        bCanDelete = bCanDelete & CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Inspection", "Record Inspection Results", "View Attachments", "Delete", "Status", inspStatus);

        bool bCanAdd = CurrentUser.HasAccess("CDR", "Project", "Application Types", apTypeKey, "Inspection", inspTypeKey, "Record Inspection Results", "View Attachments", "Add");
        bCanAdd = bCanAdd & CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Inspection", "Record Inspection Results", "View Attachments", "Add", "Status", inspStatus);

        // Use the Field Acces Component Applet mechanism to get the attachments control.
        AttachmentsCtl ctl = (AttachmentsCtl) this.FindControl(GetDecoratedName("AttachmentsCtl1"));
        if (ctl != null)
        {
          // An access id of 0 grants and -1 denies, for a control found on the server.
          ctl.ViewAccessId = bCanView ? 0 : -1;
          ctl.DeleteAccessId = bCanDelete ? 0 : -1;
          ctl.AddAccessId = bCanAdd ? 0 : -1;
        }
        else
        {
          result += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanView", bCanView));
         
          result += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanDelete", bCanDelete));
          
          result += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanAdd", bCanAdd));
          
          result += this.Page.AddCommand(new CmdInvokeMethod(GetDecoratedName("AttachmentsCtl1"),"RefreshButtonAccess"));
          
        }
      }

      return result;
    }

    /// <summary>
    /// Sets security for application details area.
    /// </summary>
    /// <returns>The result of the operation.</returns>
    private Result SetAccessOnApplicationDetailArea()
    {
      Result result = Result.Success;

      string apTypeKey = "";
      string inspTypeKey = "";
      string inspStatus = "";

      IInspection inspection = (IInspection) CompList.GetByID("Inspection");
			if (inspection != null)
			{
        apTypeKey = inspection.ProjectApplication.ApplicationType.ApplicationType;
        inspTypeKey = inspection.InspectionType.Code;
        inspStatus = inspection.ProjectApplication.ProjectApplicationStatus.Code;
      }

      if ((!String.IsNullOrEmpty(apTypeKey.Trim())) && (!String.IsNullOrEmpty(inspTypeKey.Trim())) && (!String.IsNullOrEmpty(inspStatus.Trim())))
      {
        bool bCanView = CurrentUser.HasAccess("CDR", "Project", "Application Types", apTypeKey, "Inspection", inspTypeKey, "Record Inspection Results", "View Application Details", "View Application Details");
        bCanView = bCanView & CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Inspection", "Record Inspection Results", "View Application Details", "View", "Status", inspStatus);

        bool bCanDelete = CurrentUser.HasAccess("CDR", "Project", "Application Types", apTypeKey, "Inspection", inspTypeKey, "Record Inspection Results", "View Application Details", "Delete");
        bCanDelete = bCanDelete & CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Inspection", "Record Inspection Results", "View Application Details", "Delete", "Status", inspStatus);

        bool bCanAdd = CurrentUser.HasAccess("CDR", "Project", "Application Types", apTypeKey, "Inspection", inspTypeKey, "Record Inspection Results", "View Application Details", "Add");
        bCanAdd = bCanAdd & CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Inspection", "Record Inspection Results", "View Application Details", "Add", "Status", inspStatus);

        string sGridID = "gridApplicationDetails";

        // Use the Field Acces Component Applet mechanism to get the grid control.
        Grid grd = (Grid) this.FindControl(GetDecoratedName(sGridID));

        if (grd != null)
        {
          grd.ViewAccessID = bCanView ? 0 : -1;
          grd.DeleteAccessID = bCanDelete ? 0 : -1;
          grd.AddAccessID = bCanAdd ? 0 : -1;
        }
        else
        {
          // When the grid is not on this page, the rights are written to its saved state, and view
          // access hides the outer container.
          GridState gs =  GetControlValueContaining<GridState>(GetDecoratedName(sGridID));
          
          if (gs != null)
          {
            gs.CanDelete = bCanDelete;
            gs.CanAdd = bCanAdd;
            result += this.ShowControl(GetDecoratedName(sGridID) + "_Outer", bCanView);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Sets security for inspection details area.
    /// </summary>
    /// <returns>The result of the operation.</returns>
    private Result SetAccessOnInspectionDetailArea()
    {
      Result result = Result.Success;

      string apTypeKey = "";
      string inspTypeKey = "";
      string inspStatus = "";

      IInspection inspection = (IInspection) CompList.GetByID("Inspection");
			if (inspection != null)
			{
        apTypeKey = inspection.ProjectApplication.ApplicationType.ApplicationType;
        inspTypeKey = inspection.InspectionType.Code;
        inspStatus = inspection.ProjectApplication.ProjectApplicationStatus.Code;
      }

      if ((!String.IsNullOrEmpty(apTypeKey.Trim())) && (!String.IsNullOrEmpty(inspTypeKey.Trim())) && (!String.IsNullOrEmpty(inspStatus.Trim())))
      {
        bool bCanView = CurrentUser.HasAccess("CDR", "Project", "Application Types", apTypeKey, "Inspection", inspTypeKey, "Record Inspection Results", "View Inspection Details", "View Inspection Details");
        bCanView = bCanView & CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Inspection", "Record Inspection Results", "View Inspection Details", "View", "Status", inspStatus);

        bool bCanDelete = CurrentUser.HasAccess("CDR", "Project", "Application Types", apTypeKey, "Inspection", inspTypeKey, "Record Inspection Results", "View Inspection Details", "Delete");
        bCanDelete = bCanDelete & CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Inspection", "Record Inspection Results", "View Inspection Details", "Delete", "Status", inspStatus);

        bool bCanAdd = CurrentUser.HasAccess("CDR", "Project", "Application Types", apTypeKey, "Inspection", inspTypeKey, "Record Inspection Results", "View Inspection Details", "Add");
        bCanAdd = bCanAdd & CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Inspection", "Record Inspection Results", "View Inspection Details", "Add", "Status", inspStatus);

        string sGridID = "gridInspectionDetails";

        // Use the Field Acces Component Applet mechanism to get the grid control.
        Grid grd = (Grid) this.FindControl(GetDecoratedName(sGridID));

        if (grd != null)
        {
          grd.ViewAccessID = bCanView ? 0 : -1;
          grd.DeleteAccessID = bCanDelete ? 0 : -1;
          grd.AddAccessID = bCanAdd ? 0 : -1;
        }
        else
        {
          GridState gs =  GetControlValueContaining<GridState>(GetDecoratedName(sGridID));
          
          if (gs != null)
          {
            gs.CanDelete = bCanDelete;
            gs.CanAdd = bCanAdd;
            result += this.ShowControl(GetDecoratedName(sGridID) + "_Outer", bCanView);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Sets access for various inspection types.
    /// </summary>
    /// <returns>The result of the operation.</returns>
    private Result SetAccessFromInspectionType(bool cameFromNextPrevious)
    {
      //Create the result variable.
      Result result = Result.Success;

      //Check Access
      IInspection inspection = (IInspection) CompList.GetByID("Inspection");
			if (inspection != null)
			{
				// get app id and type
				string apType = inspection.ProjectApplication.ApplicationType.ApplicationType;
				string inspType = inspection.InspectionType.Code;

				// Tab visibility is recomputed only when the application/inspection type pair
				// changes, so paging between inspections of the same type skips those lookups; the
				// save-button right is checked again for the new inspection's status.
				bool typeChanged = CurrentInspType == null || CurrentInspType != apType + "/" + inspType;
				if (typeChanged)
				{
					CurrentInspType = apType + "/" + inspType;

					// only show tab if access right
					result += SetAccessOnTabPanes(apType, inspType,inspection.ProjectApplication.ProjectApplicationStatus.Code);
				}
				if (typeChanged || cameFromNextPrevious)
				{
					bool hasAccess = true;
					// get the actual access path
					hasAccess = !CurrentUser.HaveAccRight(
						"CDR/Project/Application Types/"+ apType + "/Inspection/" + inspType + "/Record Inspection Results/Record Inspection Results", 
						"CDR/Project/Status Codes/Inspection/Record Inspection Results/View/Status/"+ inspection.ProjectApplication.ProjectApplicationStatus.Code);

					DisableSaveButton(hasAccess);
				}
			}

			return result;
		}

		/// <summary>
		/// Sets access for tabs on tab swap.
		/// </summary>
		/// <returns>The result of the operation.</returns>
		private Result SetAccessOnTabSwap()
		{
			Result result = Result.Success;

			return result;
		}

		/// <summary>
		/// Enables and disables grid Items.
		/// </summary>
		/// <param name="apType">Inspection Application Type.</param>
		/// <param name="inspType">Inspection Type.</param>
		/// <returns>The result of the operation.</returns>
		private Result SetAccessGridItems(string apType, string inspType)
		{
			Result result = Result.Success;
			return result;
		}

		/// <summary>
		/// Enables and disables grid Items.
		/// </summary>
		/// <param name="apType">Inspection Application Type.</param>
		/// <param name="inspType">Inspection Type.</param>
		/// <returns>The result of the operation.</returns>
		private Result SetAccessGridItemsInOnLoad(string apType, string inspType)
		{
			Result result = Result.Success;

			return result;
		}

		/// <summary>
		/// Enables and disables tab panes
		/// </summary>
		/// <param name="apType">Application Type.</param>
		/// <param name="inspType">Inspection Type.</param>
		/// <param name="apStatus">Application Status.</param>
		/// <returns>The result of the operation.</returns>
		private Result SetAccessOnTabPanes(string apType, string inspType, string apStatus)
		{
			Result result = Result.Success;
			bool hasAccess; 	
			// Every tab is shown only when both the type-based right and the status-based right
			// allow viewing.
			string sAccessPath = "CDR/Project/Application Types/"+ apType + "/Inspection/" + inspType + "/Record Inspection Results/";


			hasAccess = CurrentUser.HaveAccRight(
				sAccessPath+"View Inspection Details/View Inspection Details" ,
				"CDR/Project/Status Codes/Inspection/Record Inspection Results/View Inspection Details/View/Status/" + apStatus);

			result += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgInspectionDetailsPage",hasAccess));


			hasAccess = CurrentUser.HaveAccRight(sAccessPath+"View Application Details/View Application Details",
				"CDR/Project/Status Codes/Inspection/Record Inspection Results/View Application Details/View/Status/"+apStatus);

			result += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgApplDetailsPage",hasAccess));



			hasAccess = CurrentUser.HaveAccRight(sAccessPath+"View Attachments/View Attachments", 
				"CDR/Project/Status Codes/Inspection/Record Inspection Results/View Attachments/View/Status/"+apStatus);

			result += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgAttachments",hasAccess));

			//View Conditions
			hasAccess = CurrentUser.HaveAccRight(sAccessPath+"View Conditions/View Conditions/View Conditions", 
				"CDR/Project/Status Codes/Inspection/Record Inspection Results/View Conditions/View Conditions/View/Status/"+apStatus);

			result += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgConditions",hasAccess));


			//View Log
			hasAccess = CurrentUser.HaveAccRight(sAccessPath+"View Log/View Log/View Log", 
				"CDR/Project/Status Codes/Inspection/Record Inspection Results/View Log/View Log/View/Status/"+apStatus);

			result += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgLog",hasAccess));

			//View Code Violations
			hasAccess = CurrentUser.HaveAccRight(sAccessPath+"View Code Violations/View Code Violations/View Code Violations", 
				"CDR/Project/Status Codes/Inspection/Record Inspection Results/View Code Violations/View Code Violations/View/Status/"+apStatus);

			result += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgCodeViolations",hasAccess));

			return result;
		}

		/// <summary>
		/// Intended to delete grid rows; used primarily on field access component
		/// because it has access to Moniker handling. This method should not be 
		/// used in normal development for deleting rows - instead, use 
		/// gs.PerformDataRowDelete() and set grid delete to RequiredAPI in grid
		/// in applet.
		/// </summary>
		/// <param name="gs">Grid state containing grid with rows to delete.</param>
		/// <returns>Result of the delete operation.</returns>
		protected override Result DeleteGridRows(GridState gs)
		{
			Result result = Result.Success;

			//Handle Deleting the proper information
			if (gs.ID.IndexOf("gridApplicationDetails") != -1)
			{
				IApplicationDetail applDetail;

				foreach(int deletedKey in gs.DeletedKeys.ToArray())
				{
					applDetail = (IApplicationDetail) NewComponent(ApplicationDetailMoniker);

					applDetail.ApplicationDetailKey = deletedKey;

					result = applDetail.LoadByKey();

					if (result.IsSuccess)
					{
						int nAccessId = applDetail.ApplicationDetailType.AccessItem.AccessId;
						// An access id of 0 or 1 is treated here as having no specific delete
						// right, so the row is refused with a validation message.
						if (nAccessId != 0 && nAccessId != 1)
						{
							string path;
							Result result2;
							result2 = CurrentUser.GetAccPath(nAccessId, out path);
							if (result2.IsSuccess)
							{
								int i;
	
								// The last path segment is replaced by "Delete". For example,
								// "CDR/Project/X/View" becomes "CDR/Project/X" and is then checked
								// as "CDR/Project/X/Delete". A path with no slash gives -1 here,
								// and Remove then throws.
								i = path.LastIndexOf("/");

								path = path.Remove(i, path.Length - i);

								// Deleting needs both the detail type's delete right and the
								// status-code delete right for the application's current status.
								if (CurrentUser.HaveAccRight(path + "/Delete", "CDR/Project/Status Codes/Application Detail/Delete/Status/" + applDetail.ProjectApplication.ProjectApplicationStatus.Code))
								{
									gs.DeletedKeys.Clear();
									gs.DeletedKeys.Add(deletedKey);
									result += base.DeleteGridRows(gs);
								}
								else
								{
									SetValidationMessage(gs.ID, "User does not have access to delete " + applDetail.ApplicationDetailType.Description + " application details.");
								}
							}
							else
							{
								OpenMessageBox("There was an error getting the access path from the access id.");
							}
						}
						else
						{
							SetValidationMessage(gs.ID, "User does not have access to delete " + applDetail.ApplicationDetailType.Description + " application details.");
						}
					}
				}
				// The grid is refreshed after the loop whatever the outcome, so rows that were
				// refused reappear.
				gs.Refresh(true);
			}
			else if (gs.ID.IndexOf("gridInspectionDetails") != -1)
			{
				IInspectionDetail iDetail;

				foreach(int deletedKey in gs.DeletedKeys.ToArray())
				{
					iDetail = (IInspectionDetail) NewComponent(InspectionDetailMoniker);

					iDetail.InspectionDetailKey = deletedKey;

					result = iDetail.LoadByKey();

					if (result.IsSuccess)
					{
						int nAccessId = iDetail.InspectionDetailType.AccessItem.AccessId;
						if (nAccessId != 0 && nAccessId != 1)
						{
							string path;
							Result result2;
							result2 = CurrentUser.GetAccPath(nAccessId, out path);
							if (result2.IsSuccess)
							{
								int i;
	
								i = path.LastIndexOf("/");

								path = path.Remove(i, path.Length - i);

								if (CurrentUser.HaveAccRight(path + "/Delete", "CDR/Project/Status Codes/Inspection/Inspection Detail/Delete/Status/" + 
									iDetail.Inspection.ProjectApplication.ProjectApplicationStatus.Code))
								{
									gs.DeletedKeys.Clear();
									gs.DeletedKeys.Add(deletedKey);
									result += base.DeleteGridRows(gs);
								}
								else
								{
									SetValidationMessage(gs.ID, "User does not have access to delete " + iDetail.InspectionDetailType.Description + " inspection details.");
								}
							}
							else
							{
								OpenMessageBox("There was an error getting the access path from the access id.");
							}
						}
						else
						{
							SetValidationMessage(gs.ID, "User does not have access to delete " + iDetail.InspectionDetailType.Description + " inspection details.");
						}
					}
				}
				gs.Refresh(true);
			}
			else
			{
				result = base.DeleteGridRows(gs);
			}

			return result;
		}

		#endregion
  }
}
