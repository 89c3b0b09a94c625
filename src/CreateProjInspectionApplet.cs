/*
 * Drives the page that creates an inspection for a project application. SetDefaultValues registers
 * four components in CompList under fixed ids: the inspection, its project application, a
 * re-inspection and a code-violation record. SaveProjInspection validates and saves the
 * inspection. On the way it may stop to open the inspection-type picker or the re-inspection
 * dialog. OnReInspectionOkay sets a "SaveInsp" state flag, so the next SaveProjInspection call
 * skips validation and records the result against the re-inspection. Each popup stores the calling
 * control's id in session under SessionPopupSource, and its close handler reads and removes that
 * id to write the chosen value back.
 */
#region Using Directives

using System;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.ConfigurationManagement;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Core.Dimensions;
using Welririx.Core.EventManagement;
using Welririx.Core.Reporting;
using Welririx.Core.Security;
using Welririx.Core.Summary;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.ResourceAccess;
using Welririx.Resources;
using Welririx.CDR;
using Welririx.CDR.Applet;
using Welririx.CDR.Common;


#endregion


namespace Welririx.CDR.Project
{
	#region CreateProjInspectionApplet

	public class CreateProjInspectionApplet : ChildVisualApplet
	{
		private const string m_INSP	= "Inspection";
		/// <summary>
		/// CompList id of the inspection being created; it is also the id in the page mapping and
		/// the lookup key in every handler.
		/// </summary>
		private const string m_ProjInspection = "Inspection";
		/// <summary>
		/// CompList id of the follow-up inspection filled in by the re-inspection dialog and used
		/// by ScheduleReInspection.
		/// </summary>
		private const string m_ProjReInspection = "ReInspection";
		/// <summary>
		/// CompList id of the code-violation component passed to RecordInspectionResult.
		/// </summary>
		private const string m_ProjComplianceInfo = "InspectionCodeViolation";

		/// <summary>
		/// Starts as a detached box and is replaced by the page's "ebInspHrs" control in
		/// InitialLoad. It is kept in state across requests so the negative-hours message can be
		/// tied to its ID.
		/// </summary>
		Welririx.UI.Web.Controls.EditBox  ebInspectionHours = new EditBox();

		#region Initialization

		public CreateProjInspectionApplet()
		{
		}

		/// <summary>
		/// Gets the path for the Applet's default view page relative to the server or virtual directory.
		/// </summary>
		/// <value>The path of the Applet's default view page.</value>
		protected override string PageUrl	
		{
			get  
			{
					return this.PagePath + "/CreateProjInspection.aspx";
			}
		}

		/// <summary>
		/// Scoped by instance id so two open instances keep separate popup sources; an instance id
		/// of "A1" gives the key "A1_SOURCE".
		/// </summary>
		protected string SessionPopupSource
		{
			get { return VContext.InstanceId + "_SOURCE"; }
		}

		/// <summary>
		/// Initializes this instance of this Applet and shows the Applet in an embedded view.
		/// </summary>
		/// <returns>Result object.</returns>
		public override Welririx.Core.Result InitView()
		{
			return SetViewPage(this.PagePath + "/CreateProjInspection.aspx");
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			
			// A number passed in through InitView(object) locks the application box, so the
			// inspection stays on that application. Clearing the value afterwards makes the lock
			// apply to this first load only.
			EditBox ebApplicationNumber = (EditBox)FindControl("ebApplicationNumber");
			String applicationNumber = (String)GetStateValue("InitialAPNo");
			if ((ebApplicationNumber != null) && (applicationNumber != null) && (applicationNumber.Length > 0))
				ebApplicationNumber.Enabled = false;
			ClearStateValue("InitialAPNo");

			// The re-inspection dialog has no hours box, so the create page's one stays.
			ebInspectionHours = FindControl<EditBox>("ebInspHrs") ?? ebInspectionHours;
			// Saved here so RetrieveStateSettings on later requests restores this same control.
			SaveStateValue("ebInspectionHours",ebInspectionHours);

			return result;
		}

		/// <summary>
		/// Initializes this instance of this Applet based on the provided key and shows the 
		/// Applet in an embedded view.
		/// </summary>
		/// <param name="comp">The component key.</param>
		/// <returns>Result object.</returns>
		public Result InitView(IProjectApplication comp)
		{
			// Opens the same way as a plain key, using the component's application number.
			return InitView(comp.ApplicationNumber);
		}

		public Result InitView(object objKey)
		{
			Result result = Result.Success;
			// A key that is not a string throws InvalidCastException here; a null key skips the
			// component setup below.
			string appNumber = (string)objKey;
			// Stored before the window opens so InitialLoad on the new page can find it.
			SaveStateValue("InitialAPNo",objKey);
			result = OpenWindow(this.PagePath+"/CreateProjInspection.aspx",800,636);
			if (appNumber != null)
			{
				// Expects SetDefaultValues to have registered the "Inspection" component already.
				IInspection objInspection = (IInspection)CompList.GetByID(m_ProjInspection);
				objInspection.ProjectApplication.ApplicationNumber = appNumber;
				IProjectApplication objProj = (IProjectApplication)CompList.GetByID("ProjectApplication");
				if (objProj != null)
				{
					objProj.ApplicationNumber = appNumber;
					// Loads only when not already loaded, so data already held is not fetched
					// again.
					if (!objProj.IsLoaded)
					{
						objProj.LoadByKey();
					}
				}
			}
			return result;
		}


		/// <summary>
		/// Overloaded SetDefaultValues method to perform additional initilization.
		/// </summary>
		/// <returns>Result object.</returns>
		protected override Welririx.Core.Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
 
			if (result.IsSuccess)
			{
				// Each component is added only when its id is free, so repeated calls keep
				// existing components and their data.
				if (CompList.GetByID(m_ProjInspection) == null)
				{
					CompList.Add("Welririx.CDR.Project.Inspection", m_ProjInspection);
				}
				if (CompList.GetByID("ProjectApplication") == null)
				{
					CompList.Add("Welririx.CDR.Project.ProjectApplication", "ProjectApplication");
				}

				// A new instance is created on every call but registered only when the id is free.
				IInspection objReInspection = ServerApplication.NewComponent<IInspection>(CurrentUser);
				if (CompList.GetByID(m_ProjReInspection) == null)
				{
					CompList.Add(objReInspection, m_ProjReInspection);
				}
				IInspectionCodeViolation objProjCompInfo = ServerApplication.NewComponent<IInspectionCodeViolation>(CurrentUser);

				if (CompList.GetByID(m_ProjComplianceInfo) == null)
				{
					CompList.Add(objProjCompInfo, m_ProjComplianceInfo);
				}
			}
			return result;
		}


		/// <summary>
		/// Returns an array with page names and business object names that are involved in 
		/// the CDR process.
		/// </summary>
		/// <param name="BusObjColl">
		/// Array of <c>BusObjPageItems</c> that defines the widgets 
		/// the CDR Factory uses to draw within a page.
		/// </param>
		/// <returns>Success</returns>
		public override Welririx.Core.Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl) 
		{
			BusObjColl = new BusObjPageCollection();
			BusObjPageItem BusObjPageInfo;
			// The one mapping ties CreateProjInspection.aspx to the ProjectApplication business
			// object under the inspection's id.
			BusObjPageInfo = new BusObjPageItem("CreateProjInspection.aspx", "Welririx.CDR.Project.ProjectApplication", m_ProjInspection);
			BusObjColl.Add(BusObjPageInfo);
			return Result.Success;
		}

		#endregion Initialization


		#region Overrides Query Handling and State

		/// <summary>
		/// Clears each key this applet stores, so a later open starts with no leftover application
		/// number, popup source, save flag or hours box.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("InitialAPNo");
			ClearStateValue(SessionPopupSource);
			ClearStateValue("SaveInsp");
			ClearStateValue("ebInspectionHours");
		}

		protected override void SaveStateSettings()
		{
			base.SaveStateSettings();
			// Pairs with RetrieveStateSettings, which reads the box back under the same key.
			SaveStateValue("ebInspectionHours",ebInspectionHours);
		}


		protected override Result RetrieveStateSettings()
		{
       		Result result =  base.RetrieveStateSettings();
			// Yields null when nothing was saved under the key.
			ebInspectionHours = (EditBox)GetStateValue("ebInspectionHours");
			return result;
		}

		#endregion Overrides Query Handling and State

		#region Methods

		public Result SaveProjInspection()
		{
			Result result = Result.Success;
			bool reschedule = false;
			bool failed = false;
			string saveFromInspPopup = "";
			// The flag is read once and cleared at once, so it affects only this call. "true"
			// marks the pass that follows the re-inspection dialog.
			if(GetStateValue("SaveInsp") != null)
				saveFromInspPopup = (string)GetStateValue("SaveInsp");
			ClearStateValue("SaveInsp");
			IInspection objProjInspection = (IInspection)this.CompList.GetByID(m_ProjInspection);
			IProjectApplication oProj = (IProjectApplication) this.CompList.GetByID("ProjectApplication");
			// If either component is missing nothing is saved and the result stays successful.
			if (objProjInspection != null && oProj != null)
			{
				// Normal pass only: read the typed type, load the application and resolve the
				// type. The post-dialog pass skips all of this because it was done on the first
				// pass.
				if (saveFromInspPopup.CompareTo("true") != 0)
				{
					string insTypeCode = "", insDesc = "";
					insTypeCode = (string) GetControlValContaining("ebInspectionType");
					insDesc = (string) GetControlValContaining("ebInspectionDescription");
					objProjInspection.ProjectApplication.ApplicationNumber =(string)this.GetControlValue("ebApplicationNumber");
					objProjInspection.ProjectApplication.LoadByID();
					// Copying the application type key scopes the type lookup and validation to
					// types of this application's type.
					objProjInspection.InspectionType.ApplicationType.ApplicationTypeKey = objProjInspection.ProjectApplication.ApplicationType.ApplicationTypeKey;
					// An empty description means the user typed only a code prefix. More than one
					// type matching that prefix opens the picker and stops the save. Exactly one
					// match fills in its code and description. Zero matches fall through to validation.
					if (insDesc == "") //Autoloading inspection type
					{
						IInspectionTypeCollection coll = NewComponent<IInspectionTypeCollection>();
						DBOperativeCollection cond1 = new DBOperativeCollection();
						cond1.Add(new IDOperativeByCommonID("CDR.Project", "InspectionType.ApplicationType", ComparisonOperator.IsEqualTo, objProjInspection.ProjectApplication.ApplicationType.ApplicationTypeKey));
						// A prefix match: typing "BL" would match codes "BLD1" and "BLD2", giving
						// a count of 2 and opening the picker.
						cond1.Add(new IDOperativeByCommonID("CDR.Project", "InspectionType.Code", ComparisonOperator.BeginsWith, insTypeCode));
						coll.Load(cond1);
						if (coll.Count > 1)
						{
							result += ProjInspectionTypePopup();
							// Returns before validation, so nothing is saved until the user picks
							// a type and saves again.
							return result;
						}
						else if (coll.Count == 1)
						{
							IInspectionType otype = NewComponent<IInspectionType>();
							// Loads by the matched row's code, which may be longer than the typed prefix,
							// and saves the inspection with that code.
							foreach (IInspectionType matched in coll)
								otype.Code = matched.Code;
							otype.ApplicationType.ApplicationTypeKey = objProjInspection.ProjectApplication.ApplicationType.ApplicationTypeKey;
							otype.Load();
							objProjInspection.InspectionType.Code = otype.Code;
							// Writes the resolved code and description back, so the page shows
							// what will be saved.
							result += SetControlValueContaining("ebInspectionType", otype.Code);
							result += SetControlValueContaining("ebInspectionDescription", otype.Description);
						}
					}
					// Validate sets failed when a check shows its own message, which stops the
					// save below.
					result += Validate(objProjInspection, oProj, out failed);
				}
				// Saving continues only on a successful result that is not no-data-found and when
				// Validate reported no failure.
				if (result.IsSuccess && !result.IsNoDataFound && !failed)
				{
					// Skipped on the post-dialog pass, so the re-inspection dialog is not
					// reopened.
					if (saveFromInspPopup.CompareTo("true") != 0)
					{
						//Check for partial inspection
						if (objProjInspection.InspectionResult.Code.Trim() != "" && objProjInspection.InspectionResult.CheckForPartial && objProjInspection.IsPartial)
						{
							reschedule = true;
						}
						//Check for rescheduling the inspection according to result action
						if(reschedule || ( objProjInspection.InspectionResult.ResultAction == ProjectInspectionResultAction.Reschedule))
						{
							// Returns before saving; OnReInspectionOkay sets the SaveInsp flag
							// that the next call reads.
							result += OpenModalWindow(PagePath + "/ProjReInspection.aspx", 700, 636, "Schedule Re-Inspection");
							return result;
						}
					}

					// Check for Schdule Condition Formula
					if (objProjInspection.ScheduledDateTime != NullDefault.DateTimeDefault)
               result += objProjInspection.CheckScheduleCondition();

					if (result.IsSuccess)
					{
						string locInspHr = Converter.CastToString(GetControlValueContaining("ebInspHrs"));

						string negativeHrsMsg = LoadLocalString("NegativeHours");

						// Any "-" in the hours text counts as negative. The message is shown and the
						// view stays open before anything is saved.
						if ((locInspHr.Length > 0) && (locInspHr.Contains("-")))
						{
							this.Page.AddCommand(new CmdSetValidationMsg(ebInspectionHours.ID, negativeHrsMsg));
							return result;
						}

						result += oProj.AddInspection(objProjInspection);
						if (result.HasFailed)
						{
							// A failure with this code shows InvalidInspType on the type box; any
							// other failure is only carried in result.
							if (result.Code == 3607003)
								result += DisplayMessage("InvalidInspType", "ebInspectionType");
						}
						else
						{
							// On the post-dialog pass the result is recorded against the
							// re-inspection after the inspection has been added.
							if (saveFromInspPopup.CompareTo("true") == 0)
									result +=ScheduleReInspection(objProjInspection);
							if (result.IsSuccess)
							{
								// The application advances to its next state only when a result
								// was recorded.
								if (objProjInspection.InspectionResult.Code.Trim() != "")
								{
									result += oProj.ProcessNextState();
								}
								if (result.IsSuccess)
								{
									int objKey = objProjInspection.ProjectApplication.ProjectApplicationKey;
									// apNo holds the inspection key as text; it is shown after the
									// success message.
									String apNo = objProjInspection.InspectionKey.ToString();
									int InspK = objProjInspection.InspectionKey;

									// With a parent applet the view closes and hands the keys to
									// the inspection viewer. Otherwise the home page is shown and
									// the status applet opens with the same arguments.
									if (ParentDelegate != null)
										CloseView(false, null, true, true, objKey, "Successfully created Inspection #", apNo, "", "Welririx.CDR.Project.ProjInspectionViewerApplet", InspK);
										
									else
									{
										ReturnToHomePage();
										CallChildApplet("Welririx.CDR.Project.ProjectApplicationStatusApplet", null, true, true, objKey, "Successfully created Inspection #", apNo, "", "Welririx.CDR.Project.ProjInspectionViewerApplet", InspK);
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Sets failed whenever a check fails, including a page-control failure that shows no
		/// message from here. Callers use failed, not only the result, to stop a save.
		/// </summary>
		public Result Validate (IInspection objProjInspection, IProjectApplication oProj, out	bool failed)
		{
			Result result = Result.Success;
			failed = false;
			if (objProjInspection != null && oProj != null)
			{
				// A key of 1 or less counts as unresolved; a code that is neither empty nor a
				// single space is then resolved through ValidateInspectionType.
				if (objProjInspection.InspectionType.InspectionTypeKey <= 1 && objProjInspection.InspectionType.Code.Length > 0 && objProjInspection.InspectionType.Code.CompareTo(" ") != 0)
				{
					result += objProjInspection.InspectionType.ValidateInspectionType();
				}
				// A blank result code clears both the result and ResultBy, so no result is
				// recorded.
				if (objProjInspection.InspectionResult.Code.Trim().Equals(NullDefault.StringDefault))
				{
					objProjInspection.InspectionResult.Clear();
					objProjInspection.ResultBy.Clear();  
				}
				if (base.ValidatePageControls() && result.IsSuccess)
				{
					string appType = objProjInspection.InspectionType.ApplicationType.ApplicationType, insType = objProjInspection.InspectionType.Code;
					// Create permission is checked twice: by application type and inspection type,
					// and by the application's current status code.
					string[] accessDesc = {"CDR", "Project", "Application Types", appType, "Inspection", insType, "Create Inspection", "Create Inspection"};
					string[] accessStatusDesc = {"CDR", "Project", "Status Codes", "Inspection", "Create Inspection", "Create", "Status", objProjInspection.ProjectApplication.ProjectApplicationStatus.Code};
					Result accessResult, accessStatusResult;
					CurrentUser.GetAccessId(accessDesc, out accessResult);
					CurrentUser.GetAccessId(accessStatusDesc, out accessStatusResult);
					// If either access id cannot be resolved the message is InvalidInspTypeAccess;
					// a resolved id without access gives InvalidUserAccessInspType.
					if (accessResult.IsSuccess && accessStatusResult.IsSuccess)
					{
						if (CurrentUser.HasAccess(accessDesc) && CurrentUser.HasAccess(accessStatusDesc))
						{
							// An empty or single-space project number is filled from the
							// inspection's application.
							if (oProj.ApplicationNumber.Length == 0 || oProj.ApplicationNumber.CompareTo(" ") == 0)
							{
								oProj.ApplicationNumber = objProjInspection.ProjectApplication.ApplicationNumber;
							}
							// An assignee is optional, but a given one must be an inspector.
							if (objProjInspection.AssignedTo != null && objProjInspection.AssignedTo.EmployeeID.Length >0 &&  objProjInspection.AssignedTo.EmployeeID.CompareTo(" ") != 0 && !objProjInspection.AssignedTo.IsInspector)
							{
								result += DisplayMessage("InvalidAssignee", "ebAssignedTo");
								failed = true;
							}
							// The arrays are reused for the record-results permission, which is
							// checked only when a result code was entered.
							accessDesc = new String[] {"CDR", "Project", "Application Types", appType, "Inspection", insType, "Record Inspection Results", "Record Inspection Results"};
							accessStatusDesc = new String[] {"CDR", "Project", "Status Codes", "Inspection", "Record Inspection Results", "View", "Status", objProjInspection.ProjectApplication.ProjectApplicationStatus.Code};
							if (objProjInspection.InspectionResult.Code.Trim() != "")
							{
								if (!CurrentUser.HasAccess(accessDesc) || !CurrentUser.HasAccess(accessStatusDesc))
								{
									result += DisplayMessage("InvalidResultsAccess", "ebInspectionResult");
									failed = true;
								}
								else
								{
									// The result code must be allowed for this inspection type's
									// key.
									if (!CDRUtils.ValidateFilterCode(CDRProductFamily.Project, CDRFilterCodeGroupType.InspectionResult, objProjInspection.InspectionType.InspectionTypeKey, objProjInspection.InspectionResult.Code, CurrentUser)) 
									{
										result += DisplayMessage("InvalidResult", "ebInspectionResult"); 
										failed = true;
									}
										// ResultBy is set to the current employee whenever results
										// access is granted, even after the code check above has
										// failed.
										objProjInspection.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
								}
							}
						}
						else
						{
							result += DisplayMessage("InvalidUserAccessInspType", "ebInspectionType");
							failed = true;
						}
					}
					else
					{
						result += DisplayMessage("InvalidInspTypeAccess", "ebInspectionType");
						failed = true;
					}
				}
				else
				{
					failed = true;
				}
			}
			return result;
		}

		public Result ScheduleReInspection(IInspection objProjInspection)
		{
			Result result = Result.Success;
			IInspection objProjReInspection = (IInspection)this.CompList.GetByID(m_ProjReInspection);
			IInspectionCodeViolation objProjCompInfo = (IInspectionCodeViolation)this.CompList.GetByID(m_ProjComplianceInfo);

			if (objProjInspection != null && objProjReInspection != null)
			{
				// Runs the schedule formula only when the re-inspection has a date and the type
				// has a handler key above 1.
				if (objProjReInspection.ScheduledDateTime != NullDefault.DateTimeDefault && objProjInspection.InspectionType.ScheduleConditionFormula.HandlerKey > 1)
				{
					object CondResult=null;
					// The event result replaces the running result rather than adding to it.
					result = ServerApplication.InvokeSpecificEvent(objProjInspection.InspectionType.ScheduleConditionFormula.HandlerKey, CurrentUser.UserInfo, out CondResult, objProjInspection.ProjectApplication, objProjReInspection);
				  // Only an explicit boolean false clears the re-inspection date. The empty
				  // control id makes DisplayMessage show NotSchedule in a message box.
				  if(result.IsSuccess && CondResult!=null && CondResult.GetType()==typeof(bool) && !((bool) CondResult))
					{
						objProjReInspection.ScheduledDateTime = NullDefault.DateTimeDefault;
						result += DisplayMessage("NotSchedule","");
					}
				}
				// The result is recorded whether or not the date was cleared.
				result += objProjInspection.RecordInspectionResult(objProjReInspection, objProjCompInfo);
			}
			return result;
		}

		/// <summary>
		/// Loads the localized text for the message id. An empty control id shows it in a message
		/// box; any other id puts it on that control as a validation message.
		/// </summary>
		private Result DisplayMessage(string p_strMsgID, string p_strControlID)
		{
			Result result = Result.Success;
			String strMsg = NullDefault.StringDefault;

			result +=  ServerApplication.Strings.LoadLocalString(ref strMsg, this, p_strMsgID);
			if (result.IsSuccess)
			{
				if (p_strControlID.Equals(NullDefault.StringDefault))
			   {
					result += OpenMessageBox(strMsg, CmdShowMessageBox.MessageBoxType.OkOnly);
				}
				else
				{
					result +=  SetValidationMessage(p_strControlID, strMsg);
				}
			}
			return result;
		}

		public Result ProjApplicationsPopup()
		{
			Result result = Result.Success;
			object[] arrObj = new object[] {true};
			// The source control id is read and removed by PopupClosed, which writes the chosen
			// value into that control.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Project.ProjApplicationsPopupApplet", new EventDelegate(PopupClosed), arrObj);
			return result;
		}

		public Result ProjInspectionTypePopup()
		{
			Result result = Result.Success;
			string insType = "", insDesc="";
			insType = (string) GetControlValContaining("ebInspectionType");
			insDesc = (string) GetControlValContaining("ebInspectionDescription");
			IInspection objInspection = (IInspection)CompList.GetByID(m_ProjInspection);
			if (objInspection != null)
			{
				// Loads the application from the typed number so the picker works with the current
				// application, and passes the typed code and description on.
				objInspection.ProjectApplication.ApplicationNumber = (string)this.GetControlValue("ebApplicationNumber");
				objInspection.ProjectApplication.LoadByID();
			}
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Project.ProjInspectionTypePopupApplet", new EventDelegate(InspectionTypePopupClosed), true, objInspection,true, insType, insDesc);
			return result;
		}

		public Result InspectionTypePopupClosed(params object[] info)
		{
			// Acts only on a grid result while a source id is pending; the id is removed at once
			// so a later close cannot reuse it.
			if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
			{
				string sourceId = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				GridState savedGridState = info[0] as GridState;
				IInspection objInsp = (IInspection)CompList.GetByID(m_ProjInspection);
				if (savedGridState != null && savedGridState.SelectedRows.Count > 0)
				{
					// With several selected rows each is applied in turn, so the last row's values
					// remain.
					foreach (GridState.GridRow row in savedGridState.SelectedRows)
					{
						foreach (GridState.GridCell cell in row.Cells)
						{
							if (cell.Column.ID != null)
							{
								if (cell.Column.Bind.CompareTo("InspectionType.InspectionTypeKey") == 0 )
								{
									// Int32.Parse throws on a non-numeric cell; keys of 1 or less
									// are ignored.
									int itypekey = Int32.Parse(cell.Value.ToString());
									if (itypekey > 1 && objInsp != null)
									{
										objInsp.InspectionType.InspectionTypeKey = itypekey;
									}
								}
								else if (cell.Column.Bind.CompareTo("InspectionType.Code") == 0 )
								{
									// The code goes to the source control, the description to its own box.
									SetControlValue(sourceId, cell.Value.ToString());
								}
								else if (cell.Column.Bind.CompareTo("InspectionType.Description") == 0 )
								{
									SetControlValueContaining("ebInspectionDescription", cell.Value.ToString());
								}
							}
						}
					}
				}
			}
			return Result.Success;
		}
		/// <summary>
		/// Handles two return shapes. A grid writes its selected key into the source control; any
		/// other first value is written as its ToString text.
		/// </summary>
		public Result PopupClosed(params object[] info)
		{
			if(info != null && info.Length > 0 && info[0] is GridState)
			{
				if (VContext.Session[SessionPopupSource] != null) 
				{			
					string sourceId = (string)VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);
					GridState savedGridState = info[0] as GridState;
					// The source id is removed even when the grid has no selected key, so nothing
					// is written.
					if (savedGridState.SelectedKey!=null)
						return SetControlValue(sourceId, Converter.CastToString(savedGridState.SelectedKey));
				}
			}
			else if (info != null && info.Length > 0 && VContext.Session[SessionPopupSource] != null)
			{	
				string sourceId = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				SetControlValue(sourceId, info[0].ToString());
			}
			return Result.Success;
		}

		public Result OnResultCodePopup()
		{
			Result result = Result.Success;
			// load applied resultreason codes based on selected result code
			IInspectionResult objResCodePopup = (IInspectionResult) ServerApplication.NewComponent("Welririx.CDR.Project.InspectionResult", null, CurrentUser);
			if (objResCodePopup != null)
			{
				// The typed result code is passed on so the filter-code picker opens with that
				// code.
				objResCodePopup.Code = (string)GetControlValueContaining("ebInspectionResult");
			}

			IInspection objInspection = (IInspection)CompList.GetByID(m_ProjInspection);
			if (objInspection != null)
			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				// The picker is limited to result codes for this inspection's type key.
				result = CallChildApplet("Welririx.CDR.Project.ProjFilterCodePopupApplet", new EventDelegate(PopupClosed), CDRFilterCodeGroupType.InspectionResult, objInspection.InspectionType.InspectionTypeKey, objResCodePopup.Code);
			}

			return result;
		}

		public Result OnProjInspectionPopup()
		{
			Result result = Result.Success;
			object[] arrObj = new object[] {true};

			try
			{
				object sameTripObj = GetControlValueContaining("ebSameTripInspNo") ;
				// "1" clears the same-trip box, and text that is not a number clears it through
				// the catch; "abc" is cleared, while "2" stays.
				if(sameTripObj != null && Converter.CastToString(sameTripObj).Length > 0 && Int32.Parse(Converter.CastToString(sameTripObj)) == 1)
				{
					SetControlValueContaining("ebSameTripInspNo", "");
				}

			}
			catch
			{
				SetControlValueContaining("ebSameTripInspNo", "");
			}

			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Project.ProjInspectionPopupApplet", new EventDelegate(PopupClosed), arrObj);
			return result;
		}

		public  Result OnReInspectionOkay()
		{
			Result result = Result.Success;
			bool canInspect = true;
			if (ValidatePageControls())
			{
				IInspection objProjReInspection = (IInspection)this.CompList.GetByID(m_ProjReInspection);
				if (objProjReInspection != null)
				{
					// A blank or single-space assignee means unassigned. A non-inspector shows
					// InvalidAssignee in a message box and keeps the dialog open.
					if (objProjReInspection.AssignedTo != null && objProjReInspection.AssignedTo.EmployeeID.Length >0 && objProjReInspection.AssignedTo.EmployeeID.CompareTo(" ") != 0)
					{	
						if (objProjReInspection.AssignedTo.IsInspector) 
						{
							objProjReInspection.IsAssigned = true;
						} 
						else 
						{	
							canInspect = false;
							result += DisplayMessage("InvalidAssignee", "");
						}
					} 
					else 
					{
						objProjReInspection.IsAssigned = false;
					}
					if (canInspect)
					{
						// The close result replaces any earlier result. The flag set next makes
						// the next SaveProjInspection call take the post-dialog path.
						result = CloseModalView("SaveProjInspection");
						SaveStateValue("SaveInsp", "true");
					}
				}
			}
			return result;
		}

		public Result OnCancelClick()
		{
			// Closes the dialog without setting SaveInsp, so the inspection is not saved.
			return CloseModalView(false);
		}
		#endregion Methods
	}
	#endregion CreateProjInspectionApplet
}
