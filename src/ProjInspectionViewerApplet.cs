/*
 * Drives a web viewer for a single project inspection and decides, from the current user's access
 * rights and the application's milestone constraints, which tabs, fields, grids and buttons it
 * shows. The opening calls go through the InitView overloads: they load the inspection into the
 * component list under "Inspection" and open ProjInspectionViewer.aspx. InitialLoad then fills the
 * tabs and applies access. Next/Previous, popup callbacks and record-result callbacks reload the
 * same inspection component and then reapply access and constraints. Per-instance values such as
 * the inspection type, the zoom flag and the asset flag live in applet state, and
 * CleanUpStateSettings clears them. The control that receives a popup's selection is stored in the
 * session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.CDR;
using Welririx.AssetManagement;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Task=Welririx.CDR.Task;
using Welririx.CDR.Project;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Keeps its working values in applet state under the keys "CurrentInspType", "HasAsset",
	/// "IsZoomView", "InOriginalInitialLoad" and "IsCheckStatusGrid". It also keeps one session
	/// entry, under SessionPopupSource. Each of these is removed in CleanUpStateSettings, so any
	/// new key added here should be cleared there too.
	/// </summary>
	public class ProjInspectionViewerApplet : Welririx.UI.Web.InfoViewerApplet
	{
		/// <summary>
		/// Component id of the loaded inspection in CompList. It has the same value as m_INSP and
		/// as the literal "Inspection" used in the SetAccess methods, so all of them reach the one
		/// component that SetDefaultValues registers.
		/// </summary>
		private const string m_Inspection = "Inspection";
        /// <summary>
        /// Moniker passed to NewComponent when an application detail is loaded for deletion or
        /// created after the add popup closes.
        /// </summary>
        private const string ApplicationDetailMoniker = "Welririx.CDR.Project.ApplicationDetail";
        private const string ReviewDetailMoniker = "Welririx.CDR.Project.ReviewDetail";
        private const string ApplicationDetailsPopupAppletMoniker = "Welririx.CDR.Project.ProjApplicationDetailsPopupApplet";
        private const string ReviewDetailsPopupAppletMoniker = "Welririx.CDR.Project.ProjReviewDetailsPopupApplet";
        private const string InspectionDetailsPopupAppletMoniker = "Welririx.CDR.Project.ProjInspectionDetailsPopupApplet";
        /// <summary>
        /// Moniker used to create inspection detail components, both to load one for a delete check
        /// and to add one after the popup returns a detail type.
        /// </summary>
        private const string InspectionDetailMoniker = "Welririx.CDR.Project.InspectionDetail";

		/// <summary>
		/// Component id used by InitView(int) when it binds and loads the inspection. It is equal
		/// to m_Inspection.
		/// </summary>
		private const string m_INSP = "Inspection";
		/// <summary>
		/// Component id under which SetDefaultValues stores the template setup. The InitView
		/// overloads open the viewer window only when this component exists.
		/// </summary>
		private const string m_TMPL = "TemplateSetup";
		/// <summary>
		/// License name checked together with the template setup's ShowAsset flag when HasAsset is
		/// computed.
		/// </summary>
		private const string m_Asset = "Asset Management";
		/// <summary>
		/// Resource key of the localized message shown by OnRecordResult when no history rows are
		/// selected.
		/// </summary>
		private const string NoSelectedInspectionsLocalizedKey = "NoSelectedInspections";
		/// <summary>
		/// Fragment of the history grid's control id. The lookups match it by substring, so they
		/// also find decorated ids.
		/// </summary>
		private const string HistoryGridKey = "historyGrid";

		/// <summary>
		/// Session key that is unique to this viewer instance, such as "abc_SOURCE" for instance id
		/// "abc". It holds the id of the control that opened a popup, so two viewers in one session
		/// do not overwrite each other's popup target.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return VContext.InstanceId+"_SOURCE";
			}
		}
		/// <summary>
		/// Computed lazily and cached in applet state. The first read loads the project template
		/// setup and requires both its ShowAsset flag and a purchased asset license. Later reads
		/// return the cached bool until CleanUpStateSettings clears it or the setter overwrites it.
		/// </summary>
		protected bool HasAsset
		{
			get
			{
				if (GetStateValue("HasAsset") == null)
				{
					// A new template setup component is created here for each uncached read,
					// rather than reusing the one stored under m_TMPL by SetDefaultValues.
					ITemplateSetup sys = (ITemplateSetup)NewComponent<ITemplateSetup>();
					sys.CDRProductFamily = CDRProductFamily.CDRProject;
					sys.LoadByKey();
					// Both conditions must hold. If ShowAsset is on but the license is missing,
					// the asset box stays hidden.
					bool hasAsset = sys.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
					SaveStateValue("HasAsset",hasAsset);
					return hasAsset;
				}
				else
				{
					return (bool)GetStateValue("HasAsset");
				}
			}
			set
			{
				SaveStateValue("HasAsset",value);
			}
		}
		/// <summary>
		/// Holds "ApplicationType/InspectionTypeCode", for example "Building/FRM".
		/// SetAccessFromInspectionType and the Next/Previous handlers write it, BaseAccessPath
		/// reads it, and CleanUpStateSettings clears it.
		/// </summary>
		protected string CurrentInspType
		{
			get
			{
				return (string)GetStateValue("CurrentInspType");
			}
			set
			{
				SaveStateValue("CurrentInspType",value);
			}
		}

		#region Managed Access Impl

		/// <summary>
		/// Constant access type name reported for this viewer.
		/// </summary>
		public string AccessType
		{
			get { return "InspectionViewer"; }
		}

		/// <summary>
		/// Builds the root access path from CurrentInspType and returns null before any inspection
		/// type has been recorded. For example, "Building/FRM" yields "CDR/Project/Application
		/// Types/Building/Inspection/FRM/View Inspection/".
		/// </summary>
		public string BaseAccessPath
		{
			get 
			{
				if(CurrentInspType != null)
				{
					// The split relies on exactly one slash separating the two codes. A value
					// without a slash makes index 1 throw, and extra slashes inside the
					// application type would shift the parts.
					string sAppType = CurrentInspType.Split('/')[0];
					string sInspType = CurrentInspType.Split('/')[1];
					return "CDR/Project/Application Types/"+sAppType+"/Inspection/"+sInspType+"/View Inspection/";
				}
				else
				{
					return null;
				}
			}
		}
		#endregion // Managed Access Impl

		#region Properties
		#region EditPage
		/// <summary>
		/// Page that the viewer opens. It matches the page opened by the InitView overloads.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return PagePath + "/ProjInspectionViewer.aspx";
			}
		}
		#endregion

		#endregion // Properties

		#region Event Procedures
		/// <summary>
		/// Allows editing only when the user holds the Update right both for this application type
		/// and inspection type and for the application's current status code. Otherwise the
		/// localized "NoEditAccess" message is shown and the base edit handler is not called.
		/// </summary>
		public override Result InfoEditButtonClicked(string editID)
		{
            Result result = Result.Success;
			IInspection oInspection = (IInspection)CompList.GetByID(m_Inspection);

			bool needsEditAccess = true;

			// The first check is by application type and inspection code, the second by status.
			// Losing either right blocks the edit even if the other is granted.
			needsEditAccess = CurrentUser.HasAccess(new string[]{"CDR","Project","Application Types",oInspection.ProjectApplication.ApplicationType.ApplicationType
																					,"Inspection", oInspection.InspectionType.Code
																					,"View Inspection","Update"})
							&& CurrentUser.HasAccess(new string[]{"CDR","Project","Status Codes","Inspection","View Inspection","Update","Status", oInspection.ProjectApplication.ProjectApplicationStatus.Code});

			if(needsEditAccess)
			{
				result = base.InfoEditButtonClicked(editID);
			}
			else
			{
				// The resource key must exist in the applet's local strings, or the message box
				// has nothing meaningful to show.
				String localKey = "NoEditAccess";
				String localized = LoadLocalString(localKey);
				result = OpenMessageBox(localized);
			}

            return result;
		}
		/// <summary>
		/// Full first load of the viewer. It applies tab and action access from the inspection's
		/// types, loads the site and code-violation tab contents, runs the base load, and then
		/// hides Next/Previous when the viewer was opened from the status grid.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			
			// Marks that the outer load is running. While this value is set, InitialLoad(String
			// id) skips SetAccessOnTabSwap. It is cleared at the end of this method.
			SaveStateValue("InOriginalInitialLoad",true);
			result+=SetAccessFromInspectionType();

			ProjInspectionViewer local = this.VContext.Page as ProjInspectionViewer;
			TabPane tpApplInfo = (TabPane)((Control)local).FindControl("tpApplInfo");
			// Every child of the tpApplInfo pane is cast to TabPage and dereferenced, so a child
			// of another type would throw here.
			foreach(Control oControl in ((Control)tpApplInfo).Controls)
			{
				TabPage tpInspection = oControl as TabPage;
				// Only tab pages bound to this applet's moniker are claimed. Each one gets this
				// instance id so its events route back here.
				if(tpInspection.Moniker == "Welririx.CDR.Project.ProjInspectionViewerApplet")
				{
					tpInspection.AppletId = VContext.InstanceId;
					switch(tpInspection.Method)
					{
						// The site tab is loaded eagerly so the asset box can be hidden and the
						// milestone constraints applied before the page is sent.
						case "Rule_swpSite":
						{
							result = tpInspection.LoadContent(PagePath + "/ProjInspViewerSiteTab.ascx");
							// Without the asset license or setting, the asset edit box is hidden
							// even though the tab markup contains it.
							if(!HasAsset)
							{
								EditBox ebAsset = base.FindControl<EditBox>(GetDecoratedName("ebAsset"));
								if(ebAsset != null)
								{
									ebAsset.Visible = false;
								}
							}
							// Applies the SiteTab constraint to the address, parcel, property,
							// location and asset boxes just loaded.
							result+=InitialLoadCheckConstraints("ProjInspViewerSiteTab");
							break;
						}
						// The code violation tab content is loaded without further access or
						// constraint work here.
						case "Rule_swpCodeViol":
						{
							result = tpInspection.LoadContent(PagePath + "/ProjInspRecResultsTabCodeViols.ascx");
							break;
						}

					}
				}
			}
		
			// The base load runs after the tab contents exist, so it can see the controls they
			// add.
			result += base.InitialLoad();

			//
			// hide the next and previous buttons when coming from the 'Update Inspection Status' screen
			// since the list of remaining inspections to update will change after the inspection
			// status is updated based on whether or not the inspection is not started or scheduled.
			//
			if(result.IsSuccess && GetStateValue("IsCheckStatusGrid") != null)
			{
				if((bool)GetStateValue("IsCheckStatusGrid"))
				{
					Button btnNext = (Button)FindControl("btNext");
					Button btnPrevious = (Button)FindControl("btPrevious");
					if(btnNext != null)
					{
						btnNext.Visible = false;
					}
					if(btnPrevious != null)
					{
						btnPrevious.Visible = false;
					}
				}

				// The flag is cleared whether it was true or false, so it affects only one load.
				ClearStateValue("IsCheckStatusGrid");
			}

			// Clearing here lets later tab loads through InitialLoad(String id) run their tab-swap
			// access step.
			ClearStateValue("InOriginalInitialLoad");

			return result;
		}

		/// <summary>
		/// Per-tab load that delegates to the base. It runs the tab-swap access step only when it
		/// is not nested inside the outer InitialLoad.
		/// </summary>
		protected override Result InitialLoad(String id)
		{
			Result result = Result.Success;
			result += base.InitialLoad(id);

			// The null check is what tells a later tab swap apart from a call made during the
			// first load.
			if(GetStateValue("InOriginalInitialLoad")==null)
			{
				result+=SetAccessOnTabSwap();
			}

			return result;
		}

		/// <summary>
		/// Sets the zoom flag to false if it has never been set, then opens the viewer window at
		/// 900 by 636. The window opens only when SetDefaultValues has registered the template
		/// setup.
		/// </summary>
		public override Result InitView()
		{
			Result result = Result.Success;
			if(GetStateValue("IsZoomView")==null)
			{
				SaveStateValue("IsZoomView",false);
			}
			// A missing template setup component leaves result as Success without opening any
			// window.
			ITemplateSetup sys = (ITemplateSetup)CompList.GetByID(m_TMPL);
			if(sys != null)
			{
				result = OpenWindow(PagePath + "/ProjInspectionViewer.aspx", 900, 636);
			}
			return result;
		}

		/// <summary>
		/// Entry point for a single key, possibly wrapped in an array. The unwrapped value is
		/// converted with Convert.ToInt32, so numeric strings and boxed integer types are accepted.
		/// </summary>
		public override Result InitView(object key)
		{
			key = UnwrapArray(key);
			return InitView(Convert.ToInt32(key));
		}

		/// <summary>
		/// Binds the info viewer to the inspection key, loads the inspection, and then opens the
		/// window through the empty-array overload.
		/// </summary>
		public Result InitView(int nAPProjInspKey)
		{
			Result result = Result.Success;
			// Must run before the component lookup below, which reads the component that this
			// binding makes available under m_INSP.
			InitInfoViewer((object)nAPProjInspKey,m_INSP);		
			IBusinessComponent oIBC = CompList.GetByID(m_INSP);
			oIBC.PrimaryKey = nAPProjInspKey;
			oIBC.LoadByKey();
			// An empty array picks the params overload's zero-length branch, which defaults
			// IsZoomView and opens the page.
			result = InitView(new object[0]);

			// A source id containing "gInspStatus" marks a call from the status-update grid. The
			// flag stored below is read and cleared once by InitialLoad.
			if(VContext.SourceID != null && VContext.SourceID.Contains("gInspStatus"))
			{
				// when coming from the Update Inspection Status grid, the next and previous
				// buttons need to be hidden since the grid is being refreshed and the list
				// of inspections that needs to be updated will change. Set a state value that then
				// gets checked in the initial load.
				this.SaveStateValue("IsCheckStatusGrid",true);
			}

			return result;
		}

		/// <summary>
		///  The only wrapper over the InitView to handle all the InitView method calls given the most common scenario
		/// Used as a MM Event procedure to enforce clarity in MasterMethodData
		/// </summary>
		/// <param name="val">empty array or new object[] { int "AppProjInspKey" or "AssetTypeKey" else nothing
		/// , true if zoomview
		/// </param>
		public Result InitView(params object[] val)
		{
			Result result = Result.Success;
			// A null array is treated like an empty one and reaches the same window-opening branch
			// through the recursive call at the end.
			if ( val != null )
			{
				// Zero arguments, or more than two, only open the window. One or two arguments are
				// taken as a key plus an optional zoom flag.
				if ( val.Length == 0 || val.Length > 2 )
				{
					ITemplateSetup sys = (ITemplateSetup)CompList.GetByID(m_TMPL);
					if ( GetStateValue("IsZoomView")==null )
					{
						SaveStateValue("IsZoomView",false);
					}
					if(sys != null)
					{
						result = OpenWindow(PagePath + "/ProjInspectionViewer.aspx", 900, 636);
					}
				}
				else
				{
					// For example, { "1234", true } yields key 1234 and sets IsZoomView to true.
					// With a single argument the zoom flag is left as it was, and InitView() later
					// defaults it to false if it was never set.
					int nAPProjInspKey = ParseKey(val[0]);
					// The second argument is cast directly to bool, so it must be a boxed bool.
					// Any other type throws InvalidCastException.
					if ( val.Length == 2 )
					{
						if((bool)val[1])
						{
							SaveStateValue("IsZoomView",true);
						}
						else
						{
							SaveStateValue("IsZoomView",false);
						}
					}
					result = InitView(nAPProjInspKey);
				}
			}
			else
			{
				result = InitView(new object[0]);
			}
			return result;
		}

		/// <summary>
		/// After the base defaults succeed, registers an inspection component under "Inspection"
		/// and a project template setup under m_TMPL. The InitView and access methods rely on both
		/// being present.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			if(result.IsSuccess)
			{
				// The literal id here matches m_Inspection, m_INSP and the "Inspection" lookups
				// used elsewhere.
				CompList.Add("Welririx.CDR.Project.Inspection","Inspection");
				// The template setup is loaded with the project product family as its key before
				// it is stored, so later readers get a loaded record.
				ITemplateSetup sys = (ITemplateSetup)NewComponent("Welririx.CDR.TemplateSetup",Context.CurrentUser);
				if(sys != null)
				{
					sys.PrimaryKey = CDRProductFamily.CDRProject;
					sys.LoadByKey();
					CompList.Add(sys,m_TMPL);
				}
			}

			return result;
		}

		/// <summary>
		/// Declares the two pages on which this viewer works, each tied to the project application
		/// business object and the "Inspection" component.
		/// </summary>
		public override Result GetMainBusObjPageCollection(out Welririx.UI.Web.BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("ProjInspectionViewer.aspx","Welririx.CDR.Project.ProjectApplication","Inspection"));
			BusObjColl.Add(new BusObjPageItem("ProjInspectionViewerParcel.aspx","Welririx.CDR.Project.ProjectApplication","Inspection"));
			return Result.Success;
		}
        /// <summary>
        /// Moves to another inspection. A non-string value is taken as the new key and the
        /// inspection is reloaded before the base handler runs. Access to tabs, constraints,
        /// attachments and the application and inspection detail grids is then reapplied in order,
        /// stopping at the first failure.
        /// </summary>
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
			Result result = Result.Success;

            // A string value skips the reload. Any other value must be a boxed int, because of the
            // cast below.
            if(result.IsSuccess && !(val is string))
            {
                IInspection component = (IInspection)CompList.GetByID(m_Inspection);
                if(component != null)
                {
                    component.InspectionKey = (int)val;
                    result = component.LoadByKey();
					// Updated before the base handler runs, so CurrentInspType and BaseAccessPath
					// describe the newly loaded inspection.
					this.CurrentInspType = component.InspectionType.ApplicationType.ApplicationType+"/"+component.InspectionType.Code;
                }
            }
			if(result.IsSuccess)
			{
				result = base.InfoNextButtonClicked(val, windowClosed);
			}
			// Tab and action button access is recomputed because the new inspection may have a
			// different type or status.
			if(result.IsSuccess)
			{
					result+=SetAccessFromInspectionType();
			}
			if(result.IsSuccess)
			{
				// This uses the client-command version of the constraint check, since controls are
				// already on the page.
				result=InfoNextPrevCheckConstraints();
			}
			if(result.IsSuccess)
			{
				this.SetAccessOnAttachmentArea();
			}
			if(result.IsSuccess)
			{
				result=SetAccessOnApplicationDetailArea();
			}
			if(result.IsSuccess)
			{
				result=SetAccessOnInspectionDetailArea();
			}
			return result;
		}
		/// <summary>
		/// Mirror of InfoNextButtonClicked for the previous record. It performs the same reload,
		/// the same CurrentInspType update and the same ordered access and constraint steps.
		/// </summary>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;
			
			if(result.IsSuccess && !(val is string))
			{
				IInspection component = (IInspection)CompList.GetByID(m_Inspection);
				if(component != null)
				{
					component.InspectionKey = (int)val;
					result = component.LoadByKey();
					this.CurrentInspType = component.InspectionType.ApplicationType.ApplicationType+"/"+component.InspectionType.Code;
				}
			}

			if(result.IsSuccess)
			{
				result = base.InfoPreviousButtonClicked(val, windowClosed);
			}
			if(result.IsSuccess)
			{
				result+=SetAccessFromInspectionType();
			}
			if(result.IsSuccess)
			{
				result=InfoNextPrevCheckConstraints();
			}	
			if(result.IsSuccess)
			{
				this.SetAccessOnAttachmentArea();
			}	
			if(result.IsSuccess)
			{
				result=SetAccessOnApplicationDetailArea();
			}
			if(result.IsSuccess)
			{
				result=SetAccessOnInspectionDetailArea();
			}
			return result;
		}

		/// <summary>
		/// Saves the inspection. When the scheduled time differs from the value originally loaded,
		/// the schedule condition is validated first, and a failed check prevents the update. On
		/// success a command reports the saved record to the page.
		/// </summary>
		public Result UpdateRule()
		{
			Result result = Result.Success;

			IInspection oInspection = (IInspection)CompList.GetByID("Inspection");

		
			if(oInspection != null)
			{
				// The original value is cast to DateTime, so the comparison depends on the
				// original data holding a date value.
				if(oInspection.ScheduledDateTime != (DateTime)oInspection.GetOriginalDataValue("ScheduledDateTime"))
				{
					result = oInspection.CheckScheduleCondition();
				}

				if(result.IsSuccess)
				{
					result+= oInspection.Update();
				}
			}

			if(result.IsSuccess)
			{
				// Queued only when both the schedule check, if it ran, and the update succeeded.
				Page.AddCommand(new CmdUpdateRecordSuccess());
			}

            return result;

		}
		#endregion // Event Procedures

		#region Static Methods
		#endregion // Static Methods

		#region Helper Methods

		/// <summary>
		/// Deletes rows from the application detail and inspection detail grids one key at a time,
		/// after a per-row access check by detail type and status. Rows from other grids go
		/// straight to the base delete.
		/// </summary>
		protected override Result DeleteGridRows(GridState gs)
		{
			Result result = Result.Success;

			if(gs.ID.IndexOf("gridApplicationDetails") != -1)
            {
                // The loop runs over a copy because DeletedKeys is cleared and refilled inside it.
                // Each permitted key is passed to the base alone.
                foreach(int apAppDetailKey in gs.DeletedKeys.ToArray())
                {
                    IApplicationDetail oApplicationDetail = (IApplicationDetail)NewComponent(ApplicationDetailMoniker);
                    oApplicationDetail.ApplicationDetailKey = apAppDetailKey;
                    result = oApplicationDetail.LoadByKey();
                    if(result.IsSuccess)
                    {
                        int accessId = oApplicationDetail.ApplicationDetailType.AccessItem.AccessId;
                        // An access id of 0 or 1 is treated as having no delete right for this
                        // detail type, and a validation message is shown.
                        if(accessId != 0 && accessId != 1)
                        {
							String accessPath = null;
							// Turns the access id into a slash-separated path. The path must
							// contain a slash, because it is cut at the last one.
							result = CurrentUser.GetAccPath(accessId,ref accessPath);
                            if(result.IsSuccess)
                            {
	                            // Drops the last path segment so "/Delete" can replace it. For
	                            // example, "A/B/View" becomes "A/B" and is checked as
	                            // "A/B/Delete".
	                            int index = accessPath.LastIndexOf("/");
		                        accessPath = accessPath.Remove(index, accessPath.Length - index);
								if(CurrentUser.HaveAccRight(accessPath+"/Delete","CDR/Project/Status Codes/Application Detail/Delete/Status/"+
									oApplicationDetail.ProjectApplication.ProjectApplicationStatus.Code))
			                    {
			                    	// Narrows the grid state to this single key so the base call
			                    	// deletes only the row just cleared.
			                    	gs.DeletedKeys.Clear();
			                    	gs.DeletedKeys.Add(apAppDetailKey);
			                    	result += base.DeleteGridRows(gs);
			                    }
			                    else
			                    {
			                        base.SetValidationMessage(gs.ID,"User does not have access to delete "+oApplicationDetail.ApplicationDetailType.Description+" application details.");
			                    }
							}
                            else
                            {
                                base.OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            base.SetValidationMessage(gs.ID,"User does not have access to delete "+oApplicationDetail.ApplicationDetailType.Description+" application details.");
                        }
                    }
                }

                // Refreshes the grid once after all keys are processed, so denied rows reappear
                // and deleted ones disappear.
                gs.Refresh(true);
            }
            else if(gs.ID.IndexOf("gridInspectionDetails") != -1)
            {
                // Same rule as the application detail branch, but checked against the inspection
                // detail type and the inspection detail status path.
                foreach(int insDetailKey in gs.DeletedKeys.ToArray())
                {
                    IInspectionDetail oInspectionDetail = (IInspectionDetail)NewComponent(InspectionDetailMoniker);
                    oInspectionDetail.InspectionDetailKey = insDetailKey;
                    result = oInspectionDetail.LoadByKey();
                    if(result.IsSuccess)
                    {
                        int accessId = oInspectionDetail.InspectionDetailType.AccessItem.AccessId;
                        if(accessId != 0 && accessId != 1)
                        {
                            String accessPath = null;
                            result = CurrentUser.GetAccPath(accessId,ref accessPath);
                            if(result.IsSuccess)
                            {
                                int index = accessPath.LastIndexOf("/");
                                accessPath = accessPath.Remove(index, accessPath.Length - index);
								if(CurrentUser.HaveAccRight(accessPath+"/Delete","CDR/Project/Status Codes/Inspection/Inspection Detail/Delete/Status/"+
									oInspectionDetail.Inspection.ProjectApplication.ProjectApplicationStatus.Code))
                                {
                                    gs.DeletedKeys.Clear();
                                    gs.DeletedKeys.Add(insDetailKey);
                                    result += base.DeleteGridRows(gs);
                                }
                                else
                                {
                                    base.SetValidationMessage(gs.ID,"User does not have access to delete "+oInspectionDetail.InspectionDetailType.Description+" inspection details.");
                                }
                            }
                            else
                            {
                                base.OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            base.SetValidationMessage(gs.ID,"User does not have access to delete "+oInspectionDetail.InspectionDetailType.Description+" inspection details.");
                        }
                    }
                }

                gs.Refresh(true);
            }
            else
            {
                // Grids other than the two detail grids are deleted without the per-row access
                // checks.
                result = base.DeleteGridRows(gs);
            }
            return result;
        
		}

		/// <summary>
		/// Clears every state value this viewer writes, along with its popup-source session entry,
		/// after the base cleanup has run.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("CurrentInspType");
			ClearStateValue("InOriginalInitialLoad");
			ClearStateValue("IsZoomView");
			ClearStateValue("IsCheckStatusGrid");

			// Removes the session entry from VContext.Session directly because it is not held in
			// applet state.
			VContext.Session.Remove(SessionPopupSource);
			ClearStateValue("HasAsset");

            return;
		}

		/// <summary>
		/// Turns a key into an int. A string is parsed, and a non-numeric string throws
		/// FormatException. Any other object is unboxed as int, so a boxed long or a null throws.
		/// </summary>
		private static Int32 ParseKey(object key)
		{
			int nKey;
			if ( key.GetType() == typeof(String) )
			{
				nKey = Int32.Parse((String)key);
			}
			else if ( key.GetType() == typeof(Int32) )
			{
				nKey = (int)key;
			}
			else
			{
				nKey = (int)key;
			}

			return nKey;
		}
		/// <summary>
		/// Opens the parcel viewer for the inspection's application parcel. It does nothing when
		/// the inspection component is absent or the parcel key is 1 or less.
		/// </summary>
		public Result OnParcelInfoViewer()
		{
			Result result = Result.Success;
			int nParcKey;
			IInspection oInspection = ((IInspection)CompList.GetByID(m_Inspection));
			if(oInspection == null)
			{
				return result;
			}
			// Loads the inspection only if it is not loaded yet, so unsaved values on an already
			// loaded component are not overwritten.
			if(!oInspection.IsLoaded)
			{
				oInspection.LoadByKey();
			}
			nParcKey = oInspection.ProjectApplication.Parcel.ParcelKey;
			// Keys of 1 or less are treated as "no parcel" and return Success without opening
			// anything.
			if(nParcKey <= 1)
			{
				return result;				
			}
			// Records which control triggered the popup so PopupClosed can write the result back
			// to it.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet("Welririx.Property.ParcelViewerApplet"
                , null
				, nParcKey);
			return result;
		}

		/// <summary>
		/// Same pattern as OnParcelInfoViewer, applied to the application's property key.
		/// </summary>
		public Result OnPropertyInfoViewer()
		{
			Result result = Result.Success;
			int nPropKey;
			IInspection oInspection = ((IInspection)CompList.GetByID(m_Inspection));
			if(oInspection == null)
			{
				return result;
			}
			if(!oInspection.IsLoaded)
			{
				oInspection.LoadByKey();
			}
			nPropKey = oInspection.ProjectApplication.Property.PropertyKey;
			if(nPropKey <= 1)
			{
				return result;				
			}
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet("Welririx.Property.PropertyViewerApplet"
                , null
				, nPropKey);
			return result;
		}

		/// <summary>
		/// Same pattern as OnParcelInfoViewer for the application's address. The child applet also
		/// receives an extra true argument.
		/// </summary>
		public Result OnAddressInfoViewer()
		{
			Result result = Result.Success;
			int nAddrKey;
			IInspection oInspection = ((IInspection)CompList.GetByID(m_Inspection));
			if(oInspection == null)
			{
				return result;
			}
			if(!oInspection.IsLoaded)
			{
				oInspection.LoadByKey();
			}
			nAddrKey = oInspection.ProjectApplication.Address.AddressKey;
			if(nAddrKey <= 1)
			{
				return result;				
			}
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet("Welririx.Property.AddressViewerApplet"
                , null
				, nAddrKey
				, true);
			return result;
		}

		/// <summary>
		/// Opens the record-results applet for the current inspection when its key is greater than
		/// 1. ReloadInfoViewer is registered as the callback so the viewer refreshes when the child
		/// closes.
		/// </summary>
		public Result OnInspRecordResults()
		{
			Result result = Result.Success;
            IInspection oInspection = ((IInspection)CompList.GetByID(m_Inspection));
			if ( oInspection != null && oInspection.InspectionKey > 1 )
			{
				// IsZoomView is cast directly, so it must already hold a bool. The InitView paths
				// set it before this can run.
				bool isZoomView = (bool)GetStateValue("IsZoomView");
				if(isZoomView)
				{
					result = CallChildApplet("Welririx.CDR.Project.ProjInspectionRecordResultApplet"
                        , new EventDelegate(ReloadInfoViewer)
						, oInspection.InspectionKey
						, true);
				}
				else
				{
					result = CallChildApplet("Welririx.CDR.Project.ProjInspectionRecordResultApplet"
                        , new EventDelegate(ReloadInfoViewer)
						, oInspection.InspectionKey);
				}
			}
			return result;
		}

		/// <summary>
		/// Callback after results are recorded. It reloads the inspection's related collections and
		/// copies the result and schedule fields from a freshly loaded copy onto the existing
		/// component. It then refreshes grids and passes the callback values on to
		/// OnRecordResultCallback.
		/// </summary>
		public Result ReloadInfoViewer(params object[] val)
		{
			Result result = Result.Success;

            IInspection oInspection = ((IInspection)CompList.GetByID(m_Inspection));
			IInspection oNewInspection = (IInspection)NewComponent("Welririx.CDR.Project.Inspection");

			if(oInspection != null && oNewInspection != null && oInspection.InspectionKey > 1)
			{
				// The collections load in sequence, and each later one runs only if all earlier
				// ones succeeded.
				result += oInspection.ProjectApplication.Details.Load();
				if(result.IsSuccess)
				{
					result += oInspection.InspectionDetails.Load();
				}
				if(result.IsSuccess)
				{
					result += oInspection.InspectionAttachments.Load();
				}
				if(result.IsSuccess)
				{
					result += oInspection.InspectionCodeViolations.Load();
				}
				if(result.IsSuccess)
				{
					result += oInspection.Log.Load();
				}				
				
				// A second component is loaded by the same key so that current database values can
				// be copied without replacing the component the page is bound to.
				oNewInspection.InspectionKey = oInspection.InspectionKey;
				Result localResult = oNewInspection.LoadByKey();
			
				if(localResult.IsSuccess)
				{
					// Only these listed fields are copied. Other fields on the existing component
					// keep their in-memory values. A failed load of the copy changes nothing and
					// does not affect result.
					oInspection.InspectedBy = oNewInspection.InspectedBy;
					oInspection.StartDateTime = oNewInspection.StartDateTime;
					oInspection.CompletedDateTime = oNewInspection.CompletedDateTime;
					oInspection.InspectionResult = oNewInspection.InspectionResult;
					oInspection.ResultDateTime = oNewInspection.ResultDateTime;
					oInspection.ResultBy = oNewInspection.ResultBy;
					oInspection.InspectionHours = oNewInspection.InspectionHours;
					oInspection.OdometerStart = oNewInspection.OdometerStart;
					oInspection.OdometerStop = oNewInspection.OdometerStop;
					oInspection.SameTripInspection = oNewInspection.SameTripInspection;
					oInspection.Comments = oNewInspection.Comments;
					oInspection.InspectionStatus = oNewInspection.InspectionStatus;
					oInspection.AssignedTo = oNewInspection.AssignedTo;
					oInspection.IsAssigned = oNewInspection.IsAssigned;
					oInspection.ScheduledBy = oNewInspection.ScheduledBy;
					oInspection.ScheduledDateTime = oNewInspection.ScheduledDateTime;
					oInspection.TimePreference = oNewInspection.TimePreference;
				}
			}


			// Grid states are refreshed only when every collection reload succeeded.
			if(result.IsSuccess)
			{
				//
				// update the grid states on the page so that the events do the proper
				// action when the user selects the next or previous buttons
				//
				UpdateGridStates();
				ReloadInspCodeViolationsGrid();
			}

			// Always called, even after a failed reload, so the history grid callback logic still
			// runs.
			result += OnRecordResultCallback(val);

			return result;
		}

		/// <summary>
		/// Asks every child applet whose moniker is the code violation grid applet to run its
		/// "ReloadInspectionsGrid" event. The results of all calls are added together.
		/// </summary>
		public Result ReloadInspCodeViolationsGrid()
		{
			Result result = Result.Success;

			foreach (VisualDelegate oVisualDelegate in  this.ChildDelegates)
			{
				if(oVisualDelegate.Moniker.Equals("Welririx.CDR.Project.ProjInspCodeViolationGridApplet"))
				{
					// A context is built for each child from its own applet id and moniker so the
					// event runs in the child, not in this viewer.
					VisualContext context = new VisualContext(this.VContext.InstanceId, this.VContext.Page, null, oVisualDelegate.AppletID, oVisualDelegate.Moniker);	
					result += VisualApplet.CallEventProc(context, "ReloadInspectionsGrid", null, true);
				}
			}

			return result;
		}

		/// <summary>
		/// Opens the application viewer for the inspection's project application when its key is
		/// greater than 1.
		/// </summary>
		public Result OnApplicationViewer()
		{
			Result result = Result.Success;
            IInspection oInspection = ((IInspection)CompList.GetByID(m_Inspection));
		
			if ( oInspection != null && oInspection.ProjectApplication.ProjectApplicationKey > 1 )
			{
                result = CallChildApplet("Welririx.CDR.Project.ProjApplicationViewerApplet"
                    , null
                    , oInspection.ProjectApplication.ProjectApplicationKey);
			}
			return result;
		}

		/// <summary>
		/// Fills the inspection details tab, with keys[0] as the tab id, then applies view, add and
		/// delete access to its grid. keys must hold at least one string.
		/// </summary>
		public Result Rule_swpInspectionDetails(params object[] keys)
		{
			Result result = Result.Success;
		
			// The control content must be loaded before SetAccessOnInspectionDetailArea can find
			// the grid as a server control.
			result = base.FillTab(VContext.SourceID, (string)keys[0], this.PagePath+"/ProjInspectionViewerDetails.ascx");
			if(result.IsSuccess)
			{
				result = SetAccessOnInspectionDetailArea();
			}

			return result;
		}

		/// <summary>
		/// Fills the application details tab and then applies access to its grid, in the same order
		/// as Rule_swpInspectionDetails.
		/// </summary>
		public Result Rule_swpApplicationDetails(params object[] keys)
		{
			Result result = Result.Success;
		
			result = base.FillTab(VContext.SourceID, (string)keys[0], this.PagePath+"/ProjInspectionApplicationDetails.ascx");
			if(result.IsSuccess)
			{
				result = SetAccessOnApplicationDetailArea();
			}

			return result;
		}

		/// <summary>
		/// Fills the inspection tab. No extra access or constraint step follows.
		/// </summary>
		public Result Rule_swpInsp(params object[] keys)
		{
			Result result = Result.Success;
		
			result = base.FillTab(VContext.SourceID, (string)keys[0], this.PagePath+"/ProjInspViewerInspectionTab.ascx");

			return result;
		}

		/// <summary>
		/// Fills the info tab and then applies the milestone field constraints to its edit boxes.
		/// </summary>
		public Result Rule_swpInfo(params object[] keys)
		{
			Result result = Result.Success;
		

			result = base.FillTab(VContext.SourceID, (string)keys[0], this.PagePath+"/ProjInspViewerInfoTab.ascx");
			if(result.IsSuccess)
			{
				// The page name must match the value InitialLoadCheckConstraints tests. Otherwise
				// no constraints are applied.
				result = InitialLoadCheckConstraints("ProjInspViewerInfoTab");
			}

			return result;
		}

		/// <summary>
		/// Fills the results tab without further processing.
		/// </summary>
		public Result Rule_swpResults(params object[] keys)
		{
			Result result = Result.Success;
		
			result = base.FillTab(VContext.SourceID, (string)keys[0], this.PagePath+"/ProjInspViewerResultsTab.ascx");

			return result;
		}

		/// <summary>
		/// Fills the attachments tab, then sets the attachment control's view, add and delete
		/// rights. The result of the access step is not added to result.
		/// </summary>
		public Result Rule_swpAttachments(params object[] keys)
		{
			Result result = Result.Success;
		
			result = base.FillTab(VContext.SourceID, (string)keys[0], this.PagePath+"/ProjInspViewerAttachmentsTab.ascx");
			if(result.IsSuccess)
			{
				SetAccessOnAttachmentArea();
			}

			return result;
		}

		/// <summary>
		/// Fills the history tab, then shows the record-results link only when the user holds the
		/// history Record Results right for both the inspection type and the status.
		/// </summary>
		public Result Rule_swpHistory(params object[] keys)
		{
			Result result = base.FillTab(VContext.SourceID, (string)keys[0], this.PagePath+"/ProjInspectionHistory.ascx");

			IInspection oInspection = CompList.GetById<IInspection>(m_Inspection);
			string sCode = oInspection.InspectionType.Code;

			string TypeCode = oInspection.ProjectApplication.ApplicationType.ApplicationType;
			// Both checks must pass. The first is by application type and inspection code, the
			// second by application status code.
			bool canViewHistory =  CurrentUser.HasAccess(new string[]{"CDR","Project","Application Types",TypeCode
																						,"Inspection", sCode
																						,"View Inspection","View History","Record Results"})
							&& CurrentUser.HasAccess(new string[]{"CDR","Project","Status Codes","Inspection","View Inspection","View History","Record Results","Status", oInspection.ProjectApplication.ProjectApplicationStatus.Code});

			// Visibility is set after the tab fill, so it applies to the link that was just
			// loaded.
			base.SetControlAttribute("recordResultsLink", "Visible", canViewHistory);

			return result;
		}	

		/// <summary>
		/// Fills the log tab without further processing.
		/// </summary>
		public Result Rule_swpLog(params object[] keys)
		{
			Result result = Result.Success;
		
			result = base.FillTab(VContext.SourceID, (string)keys[0], this.PagePath+"/ProjInspRecResultsTabLog.ascx");

			return result;
		}	
		
		/// <summary>
		/// Fills the tab shown when no other tabs are allowed.
		/// </summary>
		public Result Rule_swpPermission(params object[] keys)
		{
			Result result = Result.Success;
		
			result = base.FillTab(VContext.SourceID, (string)keys[0], this.PagePath+"/ProjInspectionNoAccessTab.ascx");

			return result;
		}	
		
		
		#region Child Popup
		/// <summary>
		/// Finds a grid state in the control values by exact id, or by a key containing "_" plus
		/// the id, which matches decorated ids such as "x_gridApplicationDetails". It returns the
		/// first match whose value is a GridState, or null.
		/// </summary>
		private GridState FindGridState(string sGridID)
		{
			String sGridIDEnd = "_"+sGridID;
            IDictionaryEnumerator oEnum = VContext.ControlValues.GetEnumerator();
			while ( oEnum.MoveNext() )
			{
				// IndexOf matches anywhere in the key, so any key containing the
				// underscore-prefixed id qualifies.
				if ( oEnum.Key.ToString() == sGridID || oEnum.Key.ToString().IndexOf(sGridIDEnd) != -1)
				{
					// The type is compared by full name string. A subclass of GridState would not
					// match.
					if ( oEnum.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState" )
					{
						return ((GridState)oEnum.Value);
					}
				}
			}
			return null;
		}

		#region UpdateDetailsGrid
		/// <summary>
		/// Callback after the application detail editor closes. It refreshes the application detail
		/// grid if the grid state is found.
		/// </summary>
		public Result UpdateDetailsGrid(params object[] val)
		{
			Result result = Result.Success;
			GridState gs = FindGridState("gridApplicationDetails");
			if ( gs != null )
			{
				gs.Refresh(true);
			}
			return result;
		}
		#endregion // UpdateDetailsGrid

		#region OnAddInspectionDetail
		/// <summary>
		/// Opens the inspection detail picker for the inspection's type.
		/// OnInspectionDetailPopupClosed receives the chosen detail type.
		/// </summary>
		public Result OnAddInspectionDetail()
		{
			Result result = Result.Success;
			
			// The inspection component is dereferenced before the null check, so only a missing
			// inspection type is handled gracefully.
			IInspectionType oInspectionType = ((IInspection)CompList.GetByID(m_Inspection)).InspectionType;

			if (oInspectionType != null)
			{
				// The source control is stored for popup routing, as in the other popup openers.
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				result = CallChildApplet(
					InspectionDetailsPopupAppletMoniker
					,new EventDelegate(OnInspectionDetailPopupClosed)
					,oInspectionType.InspectionTypeKey
					,true
					);
			}


			return result;
		}

		/// <summary>
		/// Adds the inspection detail type chosen in the popup, unless the inspection already has a
		/// detail of that type. The grid refreshes after a successful add.
		/// </summary>
		public Result OnInspectionDetailPopupClosed(params object[] val)
		{
			Result result = Result.Success;
			GridState gs = FindGridState("gridInspectionDetails");


            // The chosen key is expected at index 2. A shorter array or an empty value does
            // nothing and returns Success.
            if (gs != null && val.Length > 2 && val[2].ToString().Length > 0)
			{
				bool isDuplicate = false;

				// The value is parsed from its string form, for example "57" becomes 57. A
				// non-numeric value throws FormatException.
				int NewInspectionDetailTypeKey = Int32.Parse(val[2].ToString());

				IInspection oInspection = ((IInspection)CompList.GetByID(m_Inspection));

				// Linear scan of the loaded details. One match marks a duplicate, and nothing is
				// added.
				foreach(IInspectionDetail oInspectionDetail in oInspection.InspectionDetails)
				{
					if(oInspectionDetail.InspectionDetailType.InspectionDetailTypeKey == NewInspectionDetailTypeKey)
					{
						isDuplicate = true;
						break;
					}
				}

				// New details link to the current inspection by key and are saved through
				// AddInspectionDetail before they appear in the collection.
				if(!isDuplicate)
				{
					IInspectionDetail oNewInspectionDetail = (IInspectionDetail)NewComponent(InspectionDetailMoniker);

					oNewInspectionDetail.InspectionDetailType.InspectionDetailTypeKey = NewInspectionDetailTypeKey;
					oNewInspectionDetail.Inspection.InspectionKey = oInspection.InspectionKey;
	
					result = oNewInspectionDetail.AddInspectionDetail();

					if(result.IsSuccess)
					{
						// Added to the in-memory collection only after the save succeeds, so the
						// grid never shows an unsaved row.
						oInspection.InspectionDetails.Add(oNewInspectionDetail);
						gs.Refresh(true);
					}
				}
			}
			return result;
		}
		#endregion // OnAddInspectionDetail

		#region OnAddApplicationDetail
		/// <summary>
		/// Opens the application detail picker for the application's type.
		/// OnApplicationDetailPopupClosed receives the chosen type.
		/// </summary>
		public Result OnAddApplicationDetail()
		{
			Result result = Result.Success;
			
			IProjectApplication oProjApp = ((IInspection)CompList.GetByID(m_Inspection)).ProjectApplication;

			if (oProjApp != null)
			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				result = CallChildApplet(ApplicationDetailsPopupAppletMoniker
					,new EventDelegate(OnApplicationDetailPopupClosed)
					, oProjApp.ApplicationType.ApplicationTypeKey
					, true
					);
			}


			return result;
		}

		/// <summary>
		/// Same flow as OnInspectionDetailPopupClosed, applied to the project application's
		/// details. A chosen type already present is skipped, and the grid refreshes only after a
		/// successful save.
		/// </summary>
		public Result OnApplicationDetailPopupClosed(params object[] val)
		{
			Result result = Result.Success;
			GridState gs = FindGridState("gridApplicationDetails");


            if (gs != null && val.Length > 2 && val[2].ToString().Length > 0)
			{
				bool isDuplicate = false;

				int NewApplicationDetailTypeKey = Int32.Parse(val[2].ToString());

				IProjectApplication oProjApp = ((IInspection)CompList.GetByID(m_Inspection)).ProjectApplication;

				// Duplicates are checked against every detail currently loaded on the project
				// application.
				foreach(IApplicationDetail oAppDetail in oProjApp.Details)
				{
					if(oAppDetail.ApplicationDetailType.ApplicationDetailTypeKey == NewApplicationDetailTypeKey)
					{
						isDuplicate = true;
						break;
					}
				}

				if(!isDuplicate)
				{
					IApplicationDetail oNewAppDetail = (IApplicationDetail)NewComponent(ApplicationDetailMoniker);

					oNewAppDetail.ApplicationDetailType.ApplicationDetailTypeKey = NewApplicationDetailTypeKey;
					oNewAppDetail.ProjectApplication.ProjectApplicationKey = oProjApp.ProjectApplicationKey;
	
					result = oNewAppDetail.AddApplicationDetail();

					if(result.IsSuccess)
					{
						oProjApp.Details.Add(oNewAppDetail);
						gs.Refresh(true);
					}
				}
			}
			return result;
		}
		#endregion // OnAddApplicationDetail

		#region OnEditApplicationDetail
		/// <summary>
		/// Opens the application detail editor with the project application object itself as the
		/// argument. UpdateDetailsGrid is the close callback. The call's result is not returned.
		/// </summary>
		public Result OnEditApplicationDetail()
		{
			Result result = Result.Success;
			IProjectApplication oProjApp = ((IInspection)CompList.GetByID(m_Inspection)).ProjectApplication;

			if(oProjApp != null)
			{

				// The child receives the component object rather than a key.
				CallChildApplet("Welririx.CDR.Project.ProjApplicationDetailApplet"
					, new EventDelegate(UpdateDetailsGrid)
					, oProjApp
					);
			}

			return result;
		}
		#endregion // OnEditApplicationDetail

		#region OnProjInspectionPopup
		/// <summary>
		/// Opens the same-trip projects popup. Before that, it clears the same-trip edit box when
		/// its value would break the popup page.
		/// </summary>
		public Result OnProjInspectionPopup()
		{
			Result result = Result.Success;
			// The single true argument tells the popup it was opened from this viewer's same-trip
			// link.
			object [] args = new object [1];	
			args[0] = true;//to indicate that it is coming from the "Projects with Same Trip Inspection"
			try
			{
				object obj = GetControlValueContaining("ebInspSameTripInsp");
				// The box is cleared when its value parses as 1. Empty values are left alone. A
				// non-numeric value makes Int32.Parse throw, and the catch below clears it.
				if (obj != null && Converter.CastToString(obj).Length > 0 && (Int32.Parse(Converter.CastToString(obj))) == 1)
				{
					// probably a 'Y' value getting written to the control value map, if it gets
					// displayed in the edit box then javascript errors will actually result if opening
					// up the 'Projects with Same Trip Inspection' screen.
					base.SetControlValueContaining("ebInspSameTripInsp","");					
				}
			}
			catch
			{
				// Any parse failure clears the box as well, so only empty or numeric values other
				// than 1 remain.
				base.SetControlValueContaining("ebInspSameTripInsp","");
			}
			// Stored so PopupClosed knows which control should receive the chosen key.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Project.ProjInspectionPopupApplet"
                , new EventDelegate(PopupClosed)
				,args);
			return result;


		}
		/// <summary>
		/// Writes a popup's result into the control recorded in SessionPopupSource. A GridState
		/// result supplies its selected key, and any other first value is converted to a string.
		/// The session entry is removed in both cases, so one popup writes at most once.
		/// </summary>
		public Result PopupClosed(params object[] info)
		{
			// Grid results need a stored source. If SelectedKey is null, the entry is still
			// removed and nothing is written.
			if(info != null && info.Length > 0 && info[0] is GridState)
			{
				if(VContext.Session[SessionPopupSource] != null)
				{
					// Set before writing the value for grid results.
					base.PerformToWindow = false;
					string sSource = (string)VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);
					GridState gs = info[0] as GridState;
					if(gs.SelectedKey != null)
					{
						return SetControlValue(sSource,Converter.CastToString(gs.SelectedKey));
					}
				}
			}
			else if(info != null && info.Length > 0 && VContext.Session[SessionPopupSource] != null)
			{
				// Non-grid results write info[0] converted to a string, for example an int 42
				// becomes "42".
				string sSource = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				SetControlValue(sSource,info[0].ToString());
			}
			return Result.Success;
		}
		#endregion
		#endregion // Child Popup

		#region SetAccessOnTabs

		#region SetAccessOnAttachmentArea
		/// <summary>
		/// Grants view, delete and add on the attachments control from paired type and status
		/// rights. Nothing is done when the inspection is missing or any of its three codes is
		/// blank.
		/// </summary>
		private Result SetAccessOnAttachmentArea()
		{
			Result oResult = Result.Success;
			String sAppType = "";
			String sInspType = "";
			String sAppStatus = "";

			IInspection oInspection = (IInspection)CompList.GetByID("Inspection");
			if(oInspection != null)
			{
				sAppType = oInspection.ProjectApplication.ApplicationType.ApplicationType;
				sInspType = oInspection.InspectionType.Code;
				sAppStatus = oInspection.ProjectApplication.ProjectApplicationStatus.Code;
			}
			
			// All three codes must be non-blank, because they are inserted into the access paths
			// below.
			if(sAppType.Trim().Length > 0 && sInspType.Trim().Length > 0 && sAppStatus.Trim().Length > 0)
			{
				// Each right needs both the application-type and inspection-type path and the
				// status path. Losing either denies it.
				bool blView = CurrentUser.HasAccess(new string[]{"CDR","Project","Application Types",sAppType
																						,"Inspection",sInspType
																						,"View Inspection","View Attachments","View Attachments"})
					&& CurrentUser.HasAccess(new string[]{"CDR","Project","Status Codes","Inspection","View Inspection","View Attachments","View","Status", sAppStatus});
				bool blDelete = CurrentUser.HasAccess(new string[]{"CDR","Project","Application Types",sAppType
																						,"Inspection",sInspType
																						,"View Inspection","View Attachments","Delete"})
					&& CurrentUser.HasAccess(new string[]{"CDR","Project","Status Codes","Inspection","View Inspection","View Attachments","Delete","Status", sAppStatus});
				bool blAdd  = CurrentUser.HasAccess(new string[]{"CDR","Project","Application Types",sAppType
																						,"Inspection",sInspType
																						,"View Inspection","View Attachments","Add"})
					&& CurrentUser.HasAccess(new string[]{"CDR","Project","Status Codes","Inspection","View Inspection","View Attachments","Add","Status", sAppStatus});

				// When the control exists on the server, its access ids are set directly. When it
				// has only been sent to the client, commands update it there.
				AttachmentsCtl attachmentCtl = (AttachmentsCtl)this.FindControl(GetDecoratedName("AttachmentsCtl1"));
				if(attachmentCtl != null)
				{
					// An access id of 0 marks the action as allowed, and -1 marks it as denied.
					attachmentCtl.ViewAccessId = (blView ? 0 : -1);
					attachmentCtl.DeleteAccessId = (blDelete ? 0 : -1);
					attachmentCtl.AddAccessId = (blAdd ? 0 : -1);
				}
				else
				{
					// Client-side path. After the three attributes are set, RefreshButtonAccess
					// makes the control redraw its buttons.
					oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"),"CanView",blView));
					oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"),"CanDelete",blDelete));
					oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"),"CanAdd",blAdd));
					oResult += Page.AddCommand(new CmdInvokeMethod(GetDecoratedName("AttachmentsCtl1"),"RefreshButtonAccess"));
				}



			}
			return oResult;
		}
		#endregion // SetAccessOnAttachmentArea

		#region SetAccessOnApplicationDetailArea
		/// <summary>
		/// Applies application detail view, add and delete rights to the application details grid.
		/// It uses the same paired type and status checks and the same blank-code guard as the
		/// attachment area.
		/// </summary>
		private Result SetAccessOnApplicationDetailArea()
		{
			Result oResult = Result.Success;
			String sAppType = "";
			String sInspType = "";
			String sAppStatus = "";

			IInspection oInspection = (IInspection)CompList.GetByID("Inspection");
			if(oInspection != null)
			{
				sAppType = oInspection.ProjectApplication.ApplicationType.ApplicationType;
				sInspType = oInspection.InspectionType.Code;
				sAppStatus = oInspection.ProjectApplication.ProjectApplicationStatus.Code;
			}
			
			if(sAppType.Trim().Length > 0 && sInspType.Trim().Length > 0 && sAppStatus.Trim().Length > 0)
			{
				bool blView = CurrentUser.HasAccess(new string[]{"CDR","Project","Application Types",sAppType
																						,"Inspection",sInspType
																						,"View Inspection","View Application Details","View Application Details"})
					&& CurrentUser.HasAccess(new string[]{"CDR","Project","Status Codes","Inspection","View Inspection","View Application Details","View","Status", sAppStatus});
				bool blDelete = CurrentUser.HasAccess(new string[]{"CDR","Project","Application Types",sAppType
																						,"Inspection",sInspType
																						,"View Inspection","View Application Details","Delete"})
					&& CurrentUser.HasAccess(new string[]{"CDR","Project","Status Codes","Inspection","View Inspection","View Application Details","Delete","Status", sAppStatus});
				bool blAdd  = CurrentUser.HasAccess(new string[]{"CDR","Project","Application Types",sAppType
																						,"Inspection",sInspType
																						,"View Inspection","View Application Details","Add"})
					&& CurrentUser.HasAccess(new string[]{"CDR","Project","Status Codes","Inspection","View Inspection","View Application Details","Add","Status", sAppStatus});


				string controlMoniker = "gridApplicationDetails";
				// The server-side grid takes numeric access ids, 0 for allowed and -1 for denied.
				Grid grid = (Grid)this.FindControl(GetDecoratedName(controlMoniker));
				if(grid != null)
				{
					grid.ViewAccessID = (blView ? 0 : -1);
					grid.DeleteAccessID = (blDelete ? 0 : -1);
					grid.AddAccessID = (blAdd ? 0 : -1);
				}
				else
				{
					// Client-side path. Add and delete go into the grid state, while view is
					// applied by showing or hiding the grid's outer wrapper.
					GridState gs = GetControlValueContaining<GridState>(GetDecoratedName(controlMoniker));
					if(gs != null)
					{
						gs.CanDelete = blDelete;
						gs.CanAdd = blAdd;
						// The "_Outer" suffix names the container around the grid, so a denied
						// view hides the whole block.
						oResult += ShowControl(GetDecoratedName(controlMoniker)+"_Outer", blView);
					}
				}

			}
			return oResult;
		}
		#endregion // SetAccessOnApplicationDetailArea

		#region SetAccessOnInspectionDetailArea
		/// <summary>
		/// Same logic as SetAccessOnApplicationDetailArea, applied to the inspection detail grid
		/// and the inspection detail rights.
		/// </summary>
		private Result SetAccessOnInspectionDetailArea()
		{
			Result oResult = Result.Success;
			String sAppType = "";
			String sInspType = "";
			String sAppStatus = "";

			IInspection oInspection = (IInspection)CompList.GetByID("Inspection");
			if(oInspection != null)
			{
				sAppType = oInspection.ProjectApplication.ApplicationType.ApplicationType;
				sInspType = oInspection.InspectionType.Code;
				sAppStatus = oInspection.ProjectApplication.ProjectApplicationStatus.Code;
			}
			
			if(sAppType.Trim().Length > 0 && sInspType.Trim().Length > 0 && sAppStatus.Trim().Length > 0)
			{
				bool blView = CurrentUser.HasAccess(new string[]{"CDR","Project","Application Types",sAppType
																						,"Inspection",sInspType
																						,"View Inspection","View Inspection Details","View Inspection Details"})
					&& CurrentUser.HasAccess(new string[]{"CDR","Project","Status Codes","Inspection","View Inspection","View Inspection Details","View","Status", sAppStatus});
				bool blDelete = CurrentUser.HasAccess(new string[]{"CDR","Project","Application Types",sAppType
																						,"Inspection",sInspType
																						,"View Inspection","View Inspection Details","Delete"})
					&& CurrentUser.HasAccess(new string[]{"CDR","Project","Status Codes","Inspection","View Inspection","View Inspection Details","Delete","Status", sAppStatus});
				bool blAdd  = CurrentUser.HasAccess(new string[]{"CDR","Project","Application Types",sAppType
																						,"Inspection",sInspType
																						,"View Inspection","View Inspection Details","Add"})
					&& CurrentUser.HasAccess(new string[]{"CDR","Project","Status Codes","Inspection","View Inspection","View Inspection Details","Add","Status", sAppStatus});


				string controlMoniker = "gridInspectionDetails";
				Grid grid = (Grid)this.FindControl(GetDecoratedName(controlMoniker));
				if(grid != null)
				{
					grid.ViewAccessID = (blView ? 0 : -1);
					grid.DeleteAccessID = (blDelete ? 0 : -1);
					grid.AddAccessID = (blAdd ? 0 : -1);
				}
				else
				{
					GridState gs = GetControlValueContaining<GridState>(GetDecoratedName(controlMoniker));
					if(gs != null)
					{
						gs.CanDelete = blDelete;
						gs.CanAdd = blAdd;
						oResult += ShowControl(GetDecoratedName(controlMoniker)+"_Outer", blView);
					}
				}
			}
			return oResult;
		}
		#endregion // SetAccessOnInspectionDetailArea

		#region SetAccessFromInspectionType
		/// <summary>
		/// Records the inspection's application type and inspection code in CurrentInspType, then
		/// recomputes tab visibility and the record-results menu item for its current status.
		/// </summary>
		private Result SetAccessFromInspectionType()
		{
			Result result = Result.Success;
			IInspection oInspection = (IInspection)CompList.GetByID("Inspection");
			if(oInspection != null)
			{
				string sAppType = oInspection.ProjectApplication.ApplicationType.ApplicationType;
				string sInspType = oInspection.InspectionType.Code;
				// Written before the access calls, so BaseAccessPath matches the inspection whose
				// access is being applied.
				this.CurrentInspType = sAppType+"/"+sInspType;
				result += SetAccessOnTabPanes(sAppType, sInspType, oInspection.ProjectApplication.ProjectApplicationStatus.Code);
				result += SetAccessOnActionButtons(sAppType, sInspType, oInspection.ProjectApplication.ProjectApplicationStatus.Code);
			}

			return result;
		}
		#endregion // SetAccessFromInspectionType

		#region SetAccessOnTabSwap
		private Result SetAccessOnTabSwap()
		{
			Result result = Result.Success;
			return result;
		}
		#endregion // SetAccessOnTabSwap

		#region SetAccessGridItems
		private Result SetAccessGridItems(string apType, string inspType)
		{
			Result result = Result.Success;
			return result;
		}
		#endregion // SetAccessGridItems

		#region SetAccessGridItemsInOnLoad
		private Result SetAccessGridItemsInOnLoad(string apType, string inspType)
		{
			Result result = Result.Success;
			return result;
		}
		#endregion // SetAccessGridItemsInOnLoad

		#region SetAccessOnTabPanes
		/// <summary>
		/// Shows or hides each tab of tpApplInfo from paired type-path and status-path rights. If
		/// no tab is allowed, it switches to a placeholder tab and disables the reports button.
		/// </summary>
		private Result SetAccessOnTabPanes(string apType, string inspType, string apStatus)
		{
			Result oResult = Result.Success;
			bool blShow;
			// Root of the type-based rights. For example, "Building" and "FRM" give
			// "CDR/Project/Application Types/Building/Inspection/FRM/View Inspection/".
			String strAccessPath = "CDR/Project/Application Types/"+apType+"/Inspection/"+inspType+"/View Inspection/";

			// Becomes true as soon as one tab is shown, and decides whether the placeholder tab is
			// needed.
			bool tabPanesLoaded = false;

			IInspection oInspection = (IInspection)CompList.GetByID("Inspection");
			if(oInspection != null)
			{
				// HaveAccRight takes the type path and the status path together, and each tab
				// below follows the same pattern with its own path segment.
				blShow = CurrentUser.HaveAccRight(strAccessPath+"View Inspection Details/View Inspection Details"
					,"CDR/Project/Status Codes/Inspection/View Inspection/View Inspection Details/View/Status/" + apStatus);
				oResult += Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgInspectionDetailsPage", blShow));
				if(blShow)
				{
					tabPanesLoaded = true;
				}

				blShow = CurrentUser.HaveAccRight(strAccessPath+"View Application Details/View Application Details"
					,"CDR/Project/Status Codes/Inspection/View Inspection/View Application Details/View/Status/" + apStatus);
				oResult += Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgApplicationDetailsPage", blShow));
				if(blShow)
				{
					tabPanesLoaded = true;
				}

				blShow = CurrentUser.HaveAccRight(strAccessPath+"View Attachments/View Attachments"
					,"CDR/Project/Status Codes/Inspection/View Inspection/View Attachments/View/Status/" + apStatus);
				oResult += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage6", blShow));
				if(blShow)
				{
					tabPanesLoaded = true;
				}

				blShow = CurrentUser.HaveAccRight(strAccessPath+"View Log/View Log/View Log"
					,"CDR/Project/Status Codes/Inspection/View Inspection/View Log/View Log/View/Status/" + apStatus);
				oResult += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage7", blShow));
				if(blShow)
				{
					tabPanesLoaded = true;
				}

				blShow = CurrentUser.HaveAccRight(strAccessPath+"View Code Violations/View Code Violations/View Code Violations"
					,"CDR/Project/Status Codes/Inspection/View Inspection/View Code Violations/View Code Violations/View/Status/" + apStatus);
				oResult += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage5", blShow));
				if(blShow)
				{
					tabPanesLoaded = true;
				}

				blShow = CurrentUser.HaveAccRight(strAccessPath+"View Results/View Results"
					,"CDR/Project/Status Codes/Inspection/View Inspection/View Results/View/Status/" + apStatus);
				oResult += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage4", blShow));
				if(blShow)
				{
					tabPanesLoaded = true;
				}

				blShow = CurrentUser.HaveAccRight(strAccessPath+"View Site Property/View Site Property"
					,"CDR/Project/Status Codes/Inspection/View Inspection/View Site Property/View/Status/" + apStatus);

				// The site tab has a second gate. Even with access, a milestone constraint can
				// hide it.
				if(blShow)
				{

					// Process state keys of 1 or less skip the constraint lookup, so the access
					// result alone decides.
					if(oInspection.ProjectApplication.ProcessState.ProcessStateKey > 1)
					{
						IConstraint oConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Project.Constraint",null, CurrentUser);
						if(oConstraint != null)
						{
							DBOperativeCollection oDBOperativeCollection = new DBOperativeCollection();
							// Looks up the SiteTab constraint for this application's milestone
							// process state.
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.SiteTab));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							// No matching row leaves the tab visible. Only a Hide setting removes
							// it, and other settings leave it shown.
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting == CDRConstraintsEnum.Hide)
								{
									blShow = false;
								}
							}
						}
					}
				}

				oResult += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage3", blShow));
				if(blShow)
				{
					tabPanesLoaded = true;
				}

				blShow = CurrentUser.HaveAccRight(strAccessPath+"View Application Information/View Application Information"
					,"CDR/Project/Status Codes/Inspection/View Inspection/View Application Information/View/Status/" + apStatus);
				oResult += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage2", blShow));
				if(blShow)
				{
					tabPanesLoaded = true;
				}

				blShow = CurrentUser.HaveAccRight(strAccessPath+"View Project Inspection/View Project Inspection"
					,"CDR/Project/Status Codes/Inspection/View Inspection/View Project Inspection/View/Status/" + apStatus);
				oResult += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage1", blShow));
				if(blShow)
				{
					tabPanesLoaded = true;
				}

				// The history tab is checked with segment arrays rather than a path string, but
				// still needs both type and status rights.
				blShow =  CurrentUser.HasAccess(new string[]{"CDR","Project","Application Types",apType
																						,"Inspection", inspType
																						,"View Inspection","View History","View History"})
							&& CurrentUser.HasAccess(new string[]{"CDR","Project","Status Codes","Inspection","View Inspection","View History","View","Status", apStatus});

				oResult += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabHistory", blShow));
				if(blShow)
				{
					tabPanesLoaded = true;
				}

				// The placeholder tab is hidden whenever at least one real tab is visible.
				if(tabPanesLoaded)
				{
					oResult += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPageHidden", false));
				}
				else
				{
					// With no visible tabs, the placeholder is shown and selected, and the reports
					// button is disabled so nothing runs without access.
					oResult += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPageHidden", true));
					this.SetCurrentTab(GetDecoratedName("tpApplInfo"), "tabPageHidden");
					oResult += Page.AddCommand(new CmdSetInternalButtonDisabled("btReports", true));
				}
			}
			return oResult;
		}
		#endregion // SetAccessOnTabPanes

		#region SetAccessOnActionButtons
		/// <summary>
		/// Shows the record-results item in the action menu only when the user holds that right for
		/// both the inspection type and the status.
		/// </summary>
		private Result SetAccessOnActionButtons(string apType, string inspType, string apStatus)
		{
			Result oResult = Result.Success;

			String AccessPath = "CDR/Project/Application Types/"+apType+"/Inspection/"+inspType+"/View Inspection/Action Menu/";
			bool blShow = CurrentUser.HaveAccRight(AccessPath+"Record Results"
				,"CDR/Project/Status Codes/Inspection/View Inspection/Action Menu/Record Results/Status/"+apStatus);
			// Only the mcInspRecordResults command inside btAction is toggled. Other menu items
			// are untouched.
			oResult += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcInspRecordResults", blShow));

			return oResult;
		}
		#endregion // SetAccessOnActionButtons

		#region InitialLoadCheckConstraints
		/// <summary>
		/// Applies milestone constraints to server-side edit boxes of the named tab after its
		/// content has loaded. "ProjInspViewerInfoTab" and "ProjInspViewerSiteTab" are handled, and
		/// any other name changes nothing.
		/// </summary>
		private Result InitialLoadCheckConstraints(string loadingPage)
		{
			Result oResult = Result.Success;
			IInspection oInspection = (IInspection)CompList.GetByID("Inspection");
			if(oInspection != null)
			{
				// Constraints are read only when the application is at a milestone, meaning a
				// process state key greater than 1.
				if(oInspection.ProjectApplication.ProcessState.ProcessStateKey > 1)
				{
					IConstraint oConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Project.Constraint",null, CurrentUser);
					if(oConstraint != null)
					{
						// Each info-tab field follows the same steps: query the constraint for its
						// control type and milestone, then act only on a found row whose setting
						// is not Available.
						if(loadingPage == "ProjInspViewerInfoTab")
						{
							DBOperativeCollection oDBOperativeCollection = new DBOperativeCollection();
							// CalcVal targets ebCalculatedValuation. Hide sets Visible to false,
							// Disable sets Enabled to false, and any other setting leaves the box
							// as it is.
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_CalcVal));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting != CDRConstraintsEnum.Available)
								{
									EditBox  ebCalculatedValue =(EditBox)FindControl(GetDecoratedName("ebCalculatedValuation"));
									if(ebCalculatedValue != null)
									{
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebCalculatedValue.Visible = false;
												break;
											case CDRConstraintsEnum.Disable:
												ebCalculatedValue.Enabled = false;
												break;
										}
									}
								}
							}
							
							// The collection is rebuilt and the constraint cleared before each
							// query, so a setting from the previous field cannot carry over to
							// this one.
							oDBOperativeCollection = new DBOperativeCollection();
							oConstraint.Clear();
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_DecVal));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting != CDRConstraintsEnum.Available)
								{
									EditBox  ebDeclaredValue =(EditBox)FindControl(GetDecoratedName("ebDeclaredValuation"));
									if(ebDeclaredValue != null)
									{
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebDeclaredValue.Visible = false;
												break;
											case CDRConstraintsEnum.Disable:
												ebDeclaredValue.Enabled = false;
												break;
										}
									}
								}
							}

							oDBOperativeCollection = new DBOperativeCollection();
							oConstraint.Clear();
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Size));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting != CDRConstraintsEnum.Available)
								{
									EditBox  ebSizeArea =(EditBox)FindControl(GetDecoratedName("ebSizeArea"));
									if(ebSizeArea != null)
									{
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebSizeArea.Visible = false;
												break;
											case CDRConstraintsEnum.Disable:
												ebSizeArea.Enabled = false;
												break;
										}
									}
									// The unit box follows the size setting, so size and unit are
									// hidden or disabled together.
									EditBox  ebUOM =(EditBox)FindControl(GetDecoratedName("ebUOM"));
									if(ebUOM != null)
									{
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebUOM.Visible = false;
												break;
											case CDRConstraintsEnum.Disable:
												ebUOM.Enabled = false;
												break;
										}
									}
								}
							}

							oDBOperativeCollection = new DBOperativeCollection();
							oConstraint.Clear();
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_SizeDesc));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting != CDRConstraintsEnum.Available)
								{
									EditBox  ebSizeDesc =(EditBox)FindControl(GetDecoratedName("ebSizeDescription"));
									if(ebSizeDesc != null)
									{
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebSizeDesc.Visible = false;
												break;
											case CDRConstraintsEnum.Disable:
												ebSizeDesc.Enabled = false;
												break;
										}
									}
								}
							}

							oDBOperativeCollection = new DBOperativeCollection();
							oConstraint.Clear();
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Label));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting != CDRConstraintsEnum.Available)
								{
									EditBox  ebPhaseName =(EditBox)FindControl(GetDecoratedName("ebPhaseName"));
									if(ebPhaseName != null)
									{
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebPhaseName.Visible = false;
												break;
											case CDRConstraintsEnum.Disable:
												ebPhaseName.Enabled = false;
												break;
										}
									}
								}
							}

							oDBOperativeCollection = new DBOperativeCollection();
							oConstraint.Clear();//PhaseNumber
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Number));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting != CDRConstraintsEnum.Available)
								{
									EditBox  ebPhaseNumber =(EditBox)FindControl(GetDecoratedName("ebPhaseNumber"));
									if(ebPhaseNumber != null)
									{
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebPhaseNumber.Visible = false;
												break;
											case CDRConstraintsEnum.Disable:
												ebPhaseNumber.Enabled = false;
												break;
										}
									}
								}
							}

							oDBOperativeCollection = new DBOperativeCollection();
							oConstraint.Clear();//Subdivision
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Subdivision));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting != CDRConstraintsEnum.Available)
								{
									EditBox  ebSubdiv =(EditBox)FindControl(GetDecoratedName("ebSubdivision"));
									if(ebSubdiv != null)
									{
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebSubdiv.Visible = false;
												break;
											case CDRConstraintsEnum.Disable:
												ebSubdiv.Enabled = false;
												break;
										}
									}
								}
							}

							oDBOperativeCollection = new DBOperativeCollection();
							oConstraint.Clear();//WorkType
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_WorkType));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting != CDRConstraintsEnum.Available)
								{
									EditBox  ebWorkType =(EditBox)FindControl(GetDecoratedName("ebWorkType"));
									if(ebWorkType != null)
									{
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebWorkType.Visible = false;
												break;
											case CDRConstraintsEnum.Disable:
												ebWorkType.Enabled = false;
												break;
										}
									}
									// Description boxes such as this one are only hidden on Hide
									// and stay enabled on Disable.
									EditBox  ebWorkTypeDesc =(EditBox)FindControl(GetDecoratedName("ebWorkTypeDesc"));

									if(ebWorkTypeDesc != null)
									{
										if(oConstraint.Setting == CDRConstraintsEnum.Hide)
										{
											ebWorkTypeDesc.Visible = false;
										}
									}
								}
							}

							oDBOperativeCollection = new DBOperativeCollection();
							oConstraint.Clear();//NoOfProjects
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Projects));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting != CDRConstraintsEnum.Available)
								{
									EditBox  ebNoOfProjs =(EditBox)FindControl(GetDecoratedName("ebNoOfProjs"));
									if(ebNoOfProjs != null)
									{
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebNoOfProjs.Visible = false;
												break;
											case CDRConstraintsEnum.Disable:
												ebNoOfProjs.Enabled = false;
												break;
										}
									}
								}
							}

							oDBOperativeCollection = new DBOperativeCollection();
							oConstraint.Clear();//NumberOfPages
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Pages));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting != CDRConstraintsEnum.Available)
								{
									EditBox  ebNoOfPages =(EditBox)FindControl(GetDecoratedName("ebNoOfPages"));
									if(ebNoOfPages != null)
									{
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebNoOfPages.Visible = false;
												break;
											case CDRConstraintsEnum.Disable:
												ebNoOfPages.Enabled = false;
												break;
										}
									}
								}
							}

							oDBOperativeCollection = new DBOperativeCollection();
							oConstraint.Clear();//Priority
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Priority));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting != CDRConstraintsEnum.Available)
								{
									EditBox  ebPriority =(EditBox)FindControl(GetDecoratedName("ebPriority"));

									if(ebPriority != null)
									{
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebPriority.Visible = false;
												break;
											case CDRConstraintsEnum.Disable:
												ebPriority.Enabled = false;
												break;
										}
									}

									EditBox  ebPriorityDesc =(EditBox)FindControl(GetDecoratedName("ebPriorityDesc"));
									if(ebPriorityDesc != null)
									{
										if(oConstraint.Setting == CDRConstraintsEnum.Hide)
										{
											ebPriorityDesc.Visible  = false;
										}
									}
								}
							}

							oDBOperativeCollection = new DBOperativeCollection();
							oConstraint.Clear();//OccupType
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_OccupType));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting != CDRConstraintsEnum.Available)
								{
									EditBox  ebOccType =(EditBox)FindControl(GetDecoratedName("ebOccupancyType"));
									if(ebOccType != null)
									{
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebOccType.Visible = false;
												break;
											case CDRConstraintsEnum.Disable:
												ebOccType.Enabled = false;
												break;
										}
									}
									EditBox  ebOccTypeDesc =(EditBox)FindControl(GetDecoratedName("ebOccupancyTypeDesc"));
									if(ebOccTypeDesc != null)
									{
										if(oConstraint.Setting == CDRConstraintsEnum.Hide)
										{
											ebOccTypeDesc.Visible = false;
										}
									}
								}
							}

							oDBOperativeCollection = new DBOperativeCollection();
							oConstraint.Clear();//Comments
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Comments));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting != CDRConstraintsEnum.Available)
								{
									// Comments use an HTMLComments control, but the Hide and
									// Disable handling is the same as for the edit boxes.
									HTMLComments  ebComments =(HTMLComments)FindControl(GetDecoratedName("ebComments"));
									if(ebComments != null)
									{
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebComments.Visible = false;
												break;
											case CDRConstraintsEnum.Disable:
												ebComments.Enabled = false;
												break;
										}
									}
								}
							}
						}
						// The site tab has one constraint covering address, parcel, property,
						// location and asset.
						if(loadingPage == "ProjInspViewerSiteTab")
						{
							DBOperativeCollection oDBOperativeCollection = new DBOperativeCollection();
							oConstraint.Clear();

							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.SiteTab));
							oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
							oResult = oConstraint.Load(oDBOperativeCollection);
							if(oResult.IsSuccess&&!oResult.IsNoDataFound)
							{
								if(oConstraint.Setting != CDRConstraintsEnum.Available)
								{
									EditBox  ebAddress =(EditBox)FindControl(GetDecoratedName("ebAddress"));
									EditBox  ebParcel =(EditBox)FindControl(GetDecoratedName("ebParcel"));
									EditBox  ebProporty =(EditBox)FindControl(GetDecoratedName("ebPropertyID"));
									EditBox  ebApplLoc =(EditBox)FindControl(GetDecoratedName("ebApplLocation"));
									// All four main boxes must be found before any change is made.
									// A missing one leaves all of them untouched.
									if(ebAddress != null&&
										ebParcel != null&&
										ebProporty != null&&
										ebApplLoc != null)
									{
										// The asset box is optional, because InitialLoad may
										// already have hidden it or it may be absent, so it is
										// changed only when found.
										EditBox  ebAsset =(EditBox)FindControl(GetDecoratedName("ebAsset"));
										switch (oConstraint.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebAddress.Visible = false;
												ebParcel.Visible = false;
												ebProporty.Visible = false;
												ebApplLoc.Visible = false;
												if(ebAsset != null)
												{
													ebAsset.Visible = false;
												}
												break;
											case CDRConstraintsEnum.Disable:
												ebAddress.Enabled = false;
												ebParcel.Enabled = false;
												ebProporty.Enabled = false;
												ebApplLoc.Enabled = false;
												if(ebAsset != null)
												{
													ebAsset.Enabled = false;
												}
												break;
										}
									}
								}
							}
						}
					}
				}
			}

			return oResult;
		}
		#endregion // InitialLoadCheckConstraints

		#region InfoNextPrevCheckConstraints
		/// <summary>
		/// Client-command counterpart of InitialLoadCheckConstraints, run after Next or Previous.
		/// </summary>
		private Result InfoNextPrevCheckConstraints()
		{
			Result oResult = Result.Success;
			IInspection oInspection = (IInspection)CompList.GetByID("Inspection");
			if(oInspection != null)
			{
				// Without a milestone, the else branch at the end sends visible commands for every
				// field, undoing earlier hides.
				if(oInspection.ProjectApplication.ProcessState.ProcessStateKey > 1)
				{
					IConstraint oConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Project.Constraint",null, CurrentUser);
					if(oConstraint != null)
					{
						// This version runs on Next/Previous, when the controls live only on the
						// client. It therefore sends attribute commands. Every field is set both
						// ways (shown when the milestone has no row for it), so a field hidden for
						// the previous inspection shows again for this one.
						DBOperativeCollection oDBOperativeCollection = new DBOperativeCollection();

						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_CalcVal));
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
						oResult = oConstraint.Load(oDBOperativeCollection);
						// Only Hide has an effect here. A Disable setting falls into the else
						// branch and shows the field enabled.
						if(oResult.IsSuccess)
						{
							if(oConstraint.Setting == CDRConstraintsEnum.Hide)
							{
								// Every field also gets Required set to false, whether it is shown
								// or hidden.
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"),"Visible",false));
							}
							else
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"),"Visible",true));
							}
						}

						oDBOperativeCollection = new DBOperativeCollection();
						oConstraint.Clear();
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_DecVal));
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
						oResult = oConstraint.Load(oDBOperativeCollection);
						if(oResult.IsSuccess)
						{
							if(oConstraint.Setting == CDRConstraintsEnum.Hide)
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"),"Visible",false));
							}
							else
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"),"Visible",true));
							}
						}

						oDBOperativeCollection = new DBOperativeCollection();
						oConstraint.Clear();
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Size));
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
						oResult = oConstraint.Load(oDBOperativeCollection);
						if(oResult.IsSuccess)
						{
							// The unit box is hidden or shown together with the size box, as in
							// the server-side check.
							if(oConstraint.Setting == CDRConstraintsEnum.Hide)
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"),"Visible",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"),"Visible",false));
							}
							else
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"),"Visible",true));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"),"Visible",true));
							}
						}

						oDBOperativeCollection = new DBOperativeCollection();
						oConstraint.Clear();
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_SizeDesc));
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
						oResult = oConstraint.Load(oDBOperativeCollection);
						if(oResult.IsSuccess)
						{
							if(oConstraint.Setting == CDRConstraintsEnum.Hide)
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"),"Visible",false));
							}
							else
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"),"Visible",true));
							}
						}

						oDBOperativeCollection = new DBOperativeCollection();
						oConstraint.Clear();
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Label));
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
						oResult = oConstraint.Load(oDBOperativeCollection);
						if(oResult.IsSuccess)
						{
							if(oConstraint.Setting == CDRConstraintsEnum.Hide)
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"),"Visible",false));
							}
							else
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"),"Visible",true));
							}
						}

						oDBOperativeCollection = new DBOperativeCollection();
						oConstraint.Clear();
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Number));
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
						oResult = oConstraint.Load(oDBOperativeCollection);
						if(oResult.IsSuccess)
						{
							if(oConstraint.Setting == CDRConstraintsEnum.Hide)
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"),"Visible",false));
							}
							else
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"),"Visible",true));
							}
						}

						oDBOperativeCollection = new DBOperativeCollection();
						oConstraint.Clear();
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Subdivision));
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
						oResult = oConstraint.Load(oDBOperativeCollection);
						if(oResult.IsSuccess)
						{
							if(oConstraint.Setting == CDRConstraintsEnum.Hide)
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"),"Visible",false));
							}
							else
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"),"Visible",true));
							}
						}

						oDBOperativeCollection = new DBOperativeCollection();
						oConstraint.Clear();
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_WorkType));
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
						oResult = oConstraint.Load(oDBOperativeCollection);
						if(oResult.IsSuccess)
						{
							if(oConstraint.Setting == CDRConstraintsEnum.Hide)
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"),"Visible",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"),"Visible",false));
							}
							else
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"),"Visible",true));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"),"Visible",true));
							}
						}

						oDBOperativeCollection = new DBOperativeCollection();
						oConstraint.Clear();
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Projects));
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
						oResult = oConstraint.Load(oDBOperativeCollection);
						if(oResult.IsSuccess)
						{
							if(oConstraint.Setting == CDRConstraintsEnum.Hide)
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfProjs"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfProjs"),"Visible",false));
							}
							else
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfProjs"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfProjs"),"Visible",true));
							}
						}

						oDBOperativeCollection = new DBOperativeCollection();
						oConstraint.Clear();
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Pages));
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
						oResult = oConstraint.Load(oDBOperativeCollection);
						if(oResult.IsSuccess)
						{
							if(oConstraint.Setting == CDRConstraintsEnum.Hide)
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"),"Visible",false));
							}
							else
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"),"Visible",true));
							}
						}

						oDBOperativeCollection = new DBOperativeCollection();
						oConstraint.Clear();
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Priority));
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
						oResult = oConstraint.Load(oDBOperativeCollection);
						if(oResult.IsSuccess)
						{
							if(oConstraint.Setting == CDRConstraintsEnum.Hide)
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"),"Visible",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"),"Visible",false));
							}
							else
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"),"Visible",true));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"),"Visible",true));
							}
						}

						oDBOperativeCollection = new DBOperativeCollection();
						oConstraint.Clear();
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_OccupType));
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
						oResult = oConstraint.Load(oDBOperativeCollection);
						if(oResult.IsSuccess)
						{
							if(oConstraint.Setting == CDRConstraintsEnum.Hide)
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"),"Visible",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"),"Visible",false));
							}
							else
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"),"Visible",true));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"),"Visible",true));
							}
						}

						oDBOperativeCollection = new DBOperativeCollection();
						oConstraint.Clear();
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.Inspection_Comments));
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
						oResult = oConstraint.Load(oDBOperativeCollection);
						if(oResult.IsSuccess)
						{
							if(oConstraint.Setting == CDRConstraintsEnum.Hide)
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"),"Visible",false));
							}
							else
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"),"Visible",true));
							}
						}

						oDBOperativeCollection = new DBOperativeCollection();
						oConstraint.Clear();
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.ConstraintControlType",ComparisonOperator.Equal,CDRConstraintControlEnum.SiteTab));
						oDBOperativeCollection.Add(new IDOperativeByCommonID("CDR.Project","Constraint.Milestone.ProcessStateKey",ComparisonOperator.Equal,oInspection.ProjectApplication.ProcessState.ProcessStateKey));
						oResult = oConstraint.Load(oDBOperativeCollection);
						if(oResult.IsSuccess)
						{
							if(oConstraint.Setting == CDRConstraintsEnum.Hide)
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"),"Visible",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"),"Visible",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"),"Visible",false));
								// Asset commands are sent only when asset support is on, so no
								// command targets a box that is not in use.
								if(HasAsset)
								{
									oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"),"Required",false));
									oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"),"Visible",false));
								}
								// The location box gets only a Visible command, never a Required
								// one.
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"),"Visible",false));
							}
							else
							{
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"),"Visible",true));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"),"Visible",true));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"),"Required",false));
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"),"Visible",true));
								if(HasAsset)
								{
									oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"),"Required",false));
									oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"),"Visible",true));
								}
								oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"),"Visible",true));
							}
						}
					}
				}
				else
				{
					// No milestone case. Every constrained field is made visible and not required,
					// which is the state with no constraints applied.
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfProjs"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfProjs"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"),"Visible",true));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"),"Required",false));
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"),"Visible",true));
					if(HasAsset)
					{
						oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"),"Required",false));
						oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"),"Visible",true));
					}
					oResult+=Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"),"Visible",true));
				}
			}

			return oResult;
		}
		#endregion // InfoNextPrevCheckConstraints
		#endregion // SetAccessOnTabs
		#endregion

		#region Additional Events
		/// <summary>
		/// Opens an asset viewer for the application's asset when the asset key is greater than 1.
		/// The roadway viewer is used when the application has a linear range.
		/// </summary>
		public Result OnAssetInfoViewer()
		{
			Result result = Result.Success;
			int nAssetKey;
			IInspection oInspection = ((IInspection)CompList.GetByID(m_Inspection));
			if(oInspection != null)
			{
				// Loads the project application only if it is not loaded yet. The asset and linear
				// values below are read from it.
				if(!oInspection.ProjectApplication.IsLoaded)
				{
					oInspection.ProjectApplication.LoadByKey();
				}
				nAssetKey = oInspection.ProjectApplication.Asset.AssetKey;
				// Keys of 1 or less mean no asset, and Success is returned without opening
				// anything.
				if(nAssetKey <= 1)
				{
					return result;				
				}
				// The general viewer opens only when both the from and to values are 0 or less. A
				// positive value on either end opens the roadway viewer with the range.
				if(oInspection.ProjectApplication.LinearFromFeet <= 0 && oInspection.ProjectApplication.LinearToFeet <= 0)
				{ 
					result = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet"
                                , null
								, oInspection.ProjectApplication.Asset.AssetKey);
				}
				else
				{
					// The roadway viewer receives the asset key, both linear values and a trailing
					// true.
					result = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet"
                            , null
							, oInspection.ProjectApplication.Asset.AssetKey
							, oInspection.ProjectApplication.LinearFromFeet
							, oInspection.ProjectApplication.LinearToFeet
							, true);
				}
			}
			return result;
		}

		/// <summary>
		/// Opens record results for the rows selected in the history grid. One key opens the
		/// single-result applet, several open the group applet, and none shows a localized message.
		/// </summary>
		public Result OnRecordResult()
		{
			Result result = Result.Success;

			GridState gs = GetControlValContaining<GridState>(HistoryGridKey);
			
			// The grid is refreshed before its selection is read. The grid state is dereferenced
			// without a null check.
			gs.Refresh(true);

			if(gs.SelectedKeys != null && gs.SelectedKeys.Length > 0)
			{
				// Both applets receive the full key array and reload the viewer through
				// ReloadInfoViewer when they close.
				if(gs.SelectedKeys.Length == 1)
				{
					CallChildApplet("Welririx.CDR.Project.ProjInspectionRecordResultApplet"
						,new EventDelegate(ReloadInfoViewer)
						, gs.SelectedKeys);
				}
				else
				{
					CallChildApplet("Welririx.CDR.Project.ProjInspectionRecordResultGroupApplet"
						,new EventDelegate(ReloadInfoViewer)
						, gs.SelectedKeys);
				}
			}
			else
			{
				// An empty or null selection opens only the message box, and the result stays
				// Success.
				OpenMessageBox(LoadLocalString(NoSelectedInspectionsLocalizedKey));
			}
			return result;
		}

		/// <summary>
		/// Runs after record results when the first value converts to true. It reloads the
		/// application's inspections and refreshes the history grid.
		/// </summary>
		public Result OnRecordResultCallback(params object[] values)
		{
			Result result = Result.Success;

			// Convert.ToBoolean accepts a bool or a "True"/"False" string. Other strings throw
			// FormatException before the reload.
			if(values != null && values.Length > 0 && Convert.ToBoolean(values[0]))
			{
				// callback from record results
				IInspection oInspection = CompList.GetById<IInspection>("Inspection");
			
				// reload the inspections so that the excludes the inspections recorded before the next or previous button is clicked.
				result = oInspection.ProjectApplication.Inspections.Load();

				if(result.IsSuccess)
				{
					try
					{
						// A lookup or refresh failure is caught and turned into an error Result
						// instead of an exception.
						GridState gs = GetControlValContaining<GridState>(HistoryGridKey);
						if(gs != null)
						{
							result = gs.Refresh(true);
						}
					}
					catch(Exception ex)
					{
						// Carries code -1, error severity and the caught exception, so callers can
						// report why the history grid was not refreshed.
						result = new Result(-1, ResultSeverity.Error, "Could not find history gridstate.",ex);
					}
				}
			}

			return result;
		}
		#endregion
	}
}
