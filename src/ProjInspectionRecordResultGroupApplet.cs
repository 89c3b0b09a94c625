/*
 * Records one inspection result against a group of inspections at once. InitView loads each
 * requested inspection into a shared collection, copies the first one's type and application onto
 * an unloaded template inspection, registers helper components in CompList under string IDs and
 * opens the page. InitialLoad rebuilds the violation list and chooses the grid view and whether
 * Save is enabled. OnInspectionSave takes the result entered on the template and either records it
 * on every inspection directly or first opens a reschedule or compliance page; that page's OK
 * handlers close with the name SaveInspection, whose method records with the reinspection and code
 * violation attached. Applet state values and a per-instance session key carry data between
 * postbacks, and CleanUpStateSettings removes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Forms;
using System.Linq;
namespace Welririx.CDR.Project
{
    /// <summary>
    /// Keeps no instance fields; everything that must survive a postback lives in applet state
    /// (GetStateValue/SaveStateValue), in the session, or in CompList under the ID constants below.
    /// </summary>
    public class ProjInspectionRecordResultGroupApplet : ChildVisualApplet
    {
        //MASTER COMPONENT MONIKERS
        private const string INSPECTIONCOLLECTIONMONIKER = "Welririx.CDR.Project.InspectionCollection";
        /// <summary>
        /// CompList ID of the collection of loaded inspections that the entered result is written
        /// to.
        /// </summary>
        private const string INSPECTIONS = "Inspections";
        private const string INSPECTIONMONIKER = "Welririx.CDR.Project.Inspection";
        /// <summary>
        /// CompList ID of the template inspection that holds the result being entered. The same
        /// text also serves as a segment of the security paths passed to CurrentUser.HasAccess.
        /// </summary>
        private const string INSPECTION = "Inspection";
        /// <summary>
        /// Prefix for the load failure message; InitView appends the failing key.
        /// </summary>
        private const string LOADFAILEDMSG = "Could not load Inspection: ";
        private const string BADINSPECTIONCODE = "Inspection code could not be loaded.";

        /// <summary>
        /// State key of the counter read through NextGridVal.
        /// </summary>
        private const string NEXTVAL = "NextVal";
        private const string NOVIOLATION = "Could not find the code violation in the collection.";
        private const string COPYFAILED = "Failed to copy the inspection.";
        #region Applet Error Codes
        /// <summary>
        /// Codes attached to the error Results that DisplayMessage builds: FAILEDOperation when
        /// showing the message fails, UNABLEToReadResource when the resource string cannot be
        /// loaded.
        /// </summary>
        public struct ResultCodesApplet
        {
            public static long FAILEDOperation = 1;
            public static long UNABLEToReadResource = 2;
        }
        #endregion
        /// <summary>
        /// CompList ID of the reinspection component created in InitView, filled on the reschedule
        /// page and read by OnReInspectionOkay and SaveInspection.
        /// </summary>
        private const string m_ProjReInspection = "ReInspection";
        /// <summary>
        /// CompList ID of the single code violation component that SaveInspection passes to
        /// RecordInspectionResult.
        /// </summary>
        private const string m_ProjComplianceInfo = "InspectionCodeViolation";
        /// <summary>
        /// State key of a flag that becomes true once a save path has run; OnCancelClick and
        /// CloseGroupView pass it on when closing.
        /// </summary>
        private const string UPDATED = "Updated";
        /// <summary>
        /// CompList ID of the violation collection that LoadCodeViolationCollection clears and
        /// refills.
        /// </summary>
        private const string m_InspectionCodeViolationInfo = "InspectionCodeViolationCollection";

        #region PROPERTIES
        /// <summary>
        /// Session key unique to this applet instance, holding the ID of the control that opened a
        /// popup so PopupClosed knows where to write the selected value. For an InstanceId of "A7"
        /// the key is "A7_SOURCE".
        /// </summary>
        protected string SessionPopupSource
        {
            get  {return VContext.InstanceId + "_SOURCE";}
            
        }
        /// <summary>
        /// Reading this property returns the stored value and then stores it plus one, so every
        /// read is a post-increment. After SetDefaultValues the first read gives 2, the next 3.
        /// </summary>
        private int NextGridVal
        {
            get
            {
                int iVal = (int)GetStateValue(NEXTVAL);
                SaveStateValue(NEXTVAL, iVal + 1);
                return iVal;
            }
        }
        /// <summary>
        /// Set by LoadCodeViolationCollection when at least one violation was collected;
        /// InitialLoad uses it to pick which grid control to swap in.
        /// </summary>
        private bool DisplayViolations
        {
            get { return (bool)GetStateValue("bViolations");}
            set{SaveStateValue("bViolations", value);}
        }
        #endregion


        #region APPLET OVERRIDE METHODS
        /// <summary>
        /// Loads the state interface dataset from the applet state. If this is not the first load of the applet during the session, the components exist in the applet state.
        /// These are obtained and set locally. Any rules, settings defaults and preprocessing actions are then applied.
        /// Special Note: Upon first load of the applet in a session, this method has no influence. The applet state is empty.
        /// </summary>
        /// <returns></returns>
        protected override Welririx.Core.Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            return result;
        }
        protected override void CleanUpStateSettings()
        {
            // Removes every state value and the session entry this applet writes, so a later open
            // of the applet starts from SetDefaultValues rather than stale data.
            base.CleanUpStateSettings();
            ClearStateValue("bViolations");
            ClearStateValue("CurrentPage");
            ClearStateValue(NEXTVAL);
            ClearStateValue(UPDATED);
            VContext.Session.Remove(SessionPopupSource);
        }
        private Result DisableSaveButton(bool Disable)
        {

            Result result = Result.Success;
            string result2 = GetControlValueContaining("ebInspResult") as string;
            // Sends a page command that sets the nbSave button inside the nbInspectionResults
            // button bar to the given disabled state.
            result += base.Page.AddCommand(new CmdSetInternalButtonDisabled("nbInspectionResults", "nbSave", Disable));
            return result;

        }
        protected override Result SetDefaultValues()
        {
            
            // No save has happened yet; the save and OK handlers set this to true before closing.
            SaveStateValue(UPDATED, false);
            // Seeds the NextGridVal counter, so OnCodeViolationAdd passes 2 on its first call.
            SaveStateValue(NEXTVAL, 2);
            return base.SetDefaultValues();
        }
        public Result InitView(object[] InspectionKeys)
        {
            IList<int> iList = new List<int>();
            foreach (object key in InspectionKeys)
            {
                // Each key goes through Converter.CastToInt, and the int overload then does the
                // work.
                iList.Add(Converter.CastToInt(key));   
            }
            return InitView(iList.ToArray());
        }
        public Result InitView(int[] InspectionKeys)
        {
           
            Result result = Result.Success;
            try
            {
                IInspection Inspection;
                // Reinspection component, created empty and registered so the reschedule page and
                // SaveInspection can reach it. A null from NewComponent is skipped and nothing is
                // registered under that ID.
                IInspection Inspect = (IInspection)ServerApplication.NewComponent(INSPECTIONMONIKER, null, CurrentUser);
                if (Inspect != null)
                {
                    CompList.Add(Inspect, m_ProjReInspection);
                }
                // Single code violation that SaveInspection later passes to
                // RecordInspectionResult.
                IInspectionCodeViolation CodeViolation = (IInspectionCodeViolation)ServerApplication.NewComponent("Welririx.CDR.Project.InspectionCodeViolation", null, CurrentUser);
                if (CodeViolation != null)
                {
                    CompList.Add(CodeViolation, m_ProjComplianceInfo);
                }
                // Collection that LoadCodeViolationCollection refills from the loaded inspections.
                IInspectionCodeViolationCollection codeViolationCollection = (IInspectionCodeViolationCollection)ServerApplication.NewComponent("Welririx.CDR.Project.InspectionCodeViolationCollection", null, CurrentUser);
                if (codeViolationCollection != null)
                {
                    CompList.Add(codeViolationCollection, m_InspectionCodeViolationInfo);
                }
                IInspectionCollection inspections = (IInspectionCollection)NewComponent(INSPECTIONCOLLECTIONMONIKER);
                // Template inspection: it is never loaded and only receives the first inspection's
                // type and application plus whatever the user enters; its InspectionResult drives
                // the save logic.
                Inspection = (IInspection)NewComponent(INSPECTIONMONIKER);
                if (inspections != null && Inspection != null)
                {
                    
                    // Loads each key into its own component. An inspection whose component
                    // creation returns null is skipped without any message.
                    for (int ii = 0; ii < InspectionKeys.Length; ii++)
                    {
                        IInspection Insp = (IInspection)NewComponent(INSPECTIONMONIKER);

                        if (Insp != null)
                        {
                            Insp.InspectionKey = InspectionKeys[ii];
                            // result is overwritten on each pass, so after the loop it reflects
                            // the last load attempted.
                            result = Insp.LoadByKey();
                            // A failed load or a missing record stops the loop. The page is then
                            // not opened and nothing is registered under Inspection or Inspections.
                            if (!result.IsSuccess || result.IsNoDataFound)
                            {
                                OpenMessageBox(LOADFAILEDMSG + InspectionKeys[ii].ToString());
                                break;
                            }
                            // Only the first inspection seeds the template's type and application.
                            if (ii == 0)
                            {
                                Inspection.InspectionType = Insp.InspectionType;
                                Inspection.ProjectApplication = Insp.ProjectApplication;

                            }
                            else
                            {
                                int key1 = Insp.InspectionType.InspectionTypeKey;
                                int key2 = Inspection.InspectionType.InspectionTypeKey;
                            }
                            // Only inspections that loaded successfully reach the collection.
                            inspections.Add(Insp);
                        }
                    }
                    // Reached with success only when every load succeeded. With an empty key array
                    // result stays Success, so the page opens over an empty collection and a
                    // template with no type set.
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        if (result.IsSuccess)
                        {
                            // Registration happens only here, after all loads, so a failed load
                            // leaves neither Inspection nor Inspections in CompList.
                            CompList.Add(Inspection, INSPECTION); //inspection the user is creating
                            CompList.Add(inspections, INSPECTIONS); //list of inspections that we are updating
                            // InitialLoad compares against this page name to decide whether to
                            // swap in a violation grid.
                            SaveStateValue("CurrentPage", "ProjInspectionRecordResultGroup.aspx");
                            result = OpenWindow(PagePath + "/ProjInspectionRecordResultGroup.aspx", 800, 586);
                        }
                        else
                        {
                            OpenMessageBox(BADINSPECTIONCODE);
                        }
                    }
                }


            }
            catch (Exception e)
            {
                // The exception is shown to the user and not turned into a failed result; the
                // method returns whatever result held before the throw.
                OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// Save stays disabled only when the user fails the access checks for every inspection in
        /// the group. If any single inspection passes both, Save is enabled: with three inspections
        /// where only the second passes, DisableSave goes true, false, false. An empty collection
        /// leaves it disabled.
        /// </summary>
        private Result SetAccessFromInspectionType()
        {
            Result result = Result.Success;
            IInspectionCollection inspections = (IInspectionCollection)CompList.GetByID(INSPECTIONS);
            if (inspections != null)
            {
                bool DisableSave = true;
                foreach (IInspection inspection in inspections)
                {
                    string application = inspection.InspectionType.ApplicationType.ApplicationType;
                    string inspectionType = inspection.InspectionType.Code;
                    //Access both seciurity areas
                    DisableSave = DisableSave
                                    && (!CurrentUser.HasAccess("CDR", "Project", "Application Types", application, INSPECTION, inspectionType, "Record Inspection Results", "Record Inspection Results")
                                    || !CurrentUser.HasAccess("CDR", "Project", "Status Codes", INSPECTION, "Record Inspection Results", "View", "Status", inspection.ProjectApplication.ProjectApplicationStatus.Code));
                }
                DisableSaveButton(DisableSave);
            }
            return result;
        }
        /// <summary>
        /// Perform any initial loading specific to this type of Group Applet
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            string CurrentPage = "";
            CurrentPage = GetStateValue("CurrentPage") as string;
            // Runs before the view choice because it sets DisplayViolations.
            result += LoadCodeViolationCollection();
            // Only the main record page swaps a grid in; the reschedule and compliance pages
            // opened from this applet also pass through here and skip this block.
            if (CurrentPage.Length > 0 && CurrentPage.CompareTo("ProjInspectionRecordResultGroup.aspx") == 0)
            {
                PageValidationMode = PageValidationMode.OFF;
                // A grid of violations appears only when LoadCodeViolationCollection found at
                // least one; otherwise a control for the empty case is shown.
                if (DisplayViolations)
                {
                    CmdSwapView result1;
                    SwapView("uccSwap", PagePath + "/ProjInspectionCodeViolationGrid.ascx", out result1);
                }
                else
                {
                    CmdSwapView result1;
                    SwapView("uccSwap", PagePath + "/NoProjInspCodeViolationGrid.ascx", out result1);
                }
                
                
             
            }
            // Access is evaluated on every initial load, so the Save button tracks the current
            // user's rights for the loaded inspections.
            result += SetAccessFromInspectionType();
            
            return result;
        }
      


        #endregion APPLET OVERRIDE METHODS

        #region RULE METHODS  
        public Result Rule_swpCodeViolationsGrid(params object[] keys)
        {
            // The keys argument is ignored; the method always returns Success whatever SwapView
            // produces.
            Result result = Result.Success;
            CmdSwapView result2;
            SwapView("uccSwap", PagePath + "/ProjInspCodeViolationGrid.ascx", out result2);
            return result;
        }
        public Result OnResultCodePopup()
        {
            Result result = Result.Success;
            IInspectionCollection inspections = (IInspectionCollection)CompList.GetByID(INSPECTIONS);
            // Wraps the code currently typed in ebInspResult in an InspectionResult, so the popup
            // can start from it.
            IInspectionResult result2 = (IInspectionResult)ServerApplication.NewComponent("Welririx.CDR.Project.InspectionResult", null, CurrentUser);
            if (result2 != null)
            {
                result2.Code = (string)GetControlValueContaining("ebInspResult");
            }
            // Remembers which control raised the popup; PopupClosed reads and removes this entry.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = CallChildApplet("Welririx.CDR.Project.ProjInspectionResultCodePopupApplet", PopupClosed, new object[] { result2, inspections });
            return result;
        }
       

        /// <summary>
        /// Determines if the Inspection Save action should be invoked.
        /// </summary>
        /// <returns></returns>
        public Result OnInspectionSave()
        {
            Result result = Result.Success;
            // Nothing happens when page validation fails; the method then returns Success.
            if (ValidatePageControls())
            {
                HashSet<string> keys = new HashSet<string>();
                bool bHasAccessFailureForAtLeastOneInspection = false;
                bool bInspectionOrHigherLevelComponentsWillBeUpdated = false;
                bool ShowReInspectionPopUp = false;
                bool bShowComplyPopup = false;
                IInspectionCollection inspections = (IInspectionCollection)CompList.GetByID(INSPECTIONS);
                IInspection inspection = (IInspection)CompList.GetByID(INSPECTION);
                if (inspection != null && inspections != null)
                {
                    // A named employee who is not an inspector blocks the save with a validation
                    // message on ebInspBy. An empty ID or a single space counts as no one named
                    // and passes.
                    if (inspection.InspectedBy.EmployeeID != null && inspection.InspectedBy.EmployeeID.Length > 0 && inspection.InspectedBy.EmployeeID.CompareTo(" ") != 0 && !inspection.InspectedBy.IsInspector)
                    {
                        result += DisplayMessage("NotAnInspector", GetDecoratedName("ebInspBy"));
                    }
                    else
                    {
                        // Every inspection in the group gets the current user's employee as
                        // ResultBy before any branch is chosen, including branches that only open
                        // another page.
                        foreach (IInspection insp in inspections)
                        {
                            insp.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                        }
                        // An empty or single-space result code means no result was chosen; the
                        // method then ends with Success and records nothing.
                        if (inspection.InspectionResult.Code.Length > 0 && inspection.InspectionResult.Code.CompareTo(" ") != 0)
                        {
                            bool bInspectionPartial = false;
                            // Partial handling applies only when the chosen result asks for it.
                            // The group is partial if the template or any single inspection is
                            // marked partial.
                            if (inspection.InspectionResult.CheckForPartial)
                            {
                                if (inspection.IsPartial)
                                {
                                    bInspectionPartial = true;
                                }
                                else
                                {
                                    //See whether any of the inspection in the collection is marked as partial
                                    foreach (IInspection iInsp in inspections)
                                    {
                                        if (iInsp.IsPartial)
                                        {
                                            bInspectionPartial = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            // A reschedule result, or any partial inspection, always leads to a
                            // modal page instead of recording here.
                            if (inspection.InspectionResult.ResultAction == ProjectInspectionResultAction.RESCHEDULE || bInspectionPartial)
                            {
                                //Open window
                                foreach (IInspection inspect in inspections)
                                {
                                    // Any open violation on any inspection in the group is enough
                                    // to set the flag.
                                    if (inspect.GetOpenCodeViolationCount() > 0)
                                    {
                                        ShowReInspectionPopUp = true;
                                        break;
                                    }
                                }
                                // The combined compliance and reinspection page opens only for a
                                // COMPLY result with no auto-compliance status code while some
                                // inspection still has open violations; every other case in this
                                // branch gets the plain reschedule page.
                                // bInspectionOrHigherLevelComponentsWillBeUpdated stays false
                                // here, so nothing is recorded yet.
                                if (inspection.InspectionResult.ResultAction == ProjectInspectionResultAction.COMPLY && String.IsNullOrEmpty(inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.Trim()) && ShowReInspectionPopUp != false)
                                {
                                    result = OpenModalWindow(PagePath + "/ProjComplianceInfoReInspection.aspx", 700, 636, "Reschedule Inspection");
                                    // Stored after the window call so InitialLoad can tell which
                                    // page is showing.
                                    SaveStateValue("CurrentPage", "ProjComplianceInfoReInspection.aspx");
                                }
                                else
                                {
                                    result = OpenModalWindow(PagePath + "/ProjReInspection.aspx", 700, 636, "Reschedule Inspection");
                                    SaveStateValue("CurrentPage", "ProjReInspection.aspx");
                                    return result;
                                }
                                
                            }
                            else if (inspection.InspectionResult.ResultAction == ProjectInspectionResultAction.COMPLY)
                            {
                                //Open window
                                foreach (IInspection inspect in inspections)
                                {
                                    if (inspect.GetOpenCodeViolationCount() > 0)
                                    {
                                        bShowComplyPopup = true;
                                        break;
                                    }
                                }
                                if (bShowComplyPopup)
                                {
                                        // The compliance page appears only when the result has no
                                        // auto-compliance status code, empty or a single space.
                                        // With such a code set, or with no open violations, the
                                        // result is recorded right away.
                                        if (inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.Length == 0 || inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.CompareTo(" ") == 0)
                                        {
                                              result += OpenModalWindow(PagePath + "/ProjComplianceInfo.aspx", 500, 336, "Compliance Information");
                                        SaveStateValue("CurrentPage", "ProjComplianceInfo.aspx");
                                        return result;
                                        }
                                }
                                bInspectionOrHigherLevelComponentsWillBeUpdated = true;
                            }
                            else
                            {
                                // Any result action other than RESCHEDULE or COMPLY, with no
                                // partial inspection, is recorded directly.
                                bInspectionOrHigherLevelComponentsWillBeUpdated = true;
                            }


                            if (bInspectionOrHigherLevelComponentsWillBeUpdated)
                            {
                                
                                string no_sched = "";
                                string no_rec = "";
                                foreach(IInspection insp in inspections)
                                {
                                    // Set on each inspection before RecordInspectionResult is
                                    // called for it.
                                    insp.ProcessCollectionsRecursively = true;

                                    // Only inspections whose type accepts the entered result code
                                    // are recorded. The others are listed in no_rec with spaces
                                    // around each key, so keys 12 and 15 give " 12  15 ".
                                    if (CDRUtils.ValidateFilterCode(CDRProductFamily.PROJECT, CDRFilterCodeGroupType.I, insp.InspectionType.InspectionTypeKey, inspection.InspectionResult.Code, CurrentUser))
                                    {
                                        string application = insp.InspectionType.ApplicationType.ApplicationType;
                                        string inspType = insp.InspectionType.Code;

                                        // The same two access checks as
                                        // SetAccessFromInspectionType, here per inspection: an
                                        // inspection that fails either check is listed in keys and
                                        // skipped, and the others are still recorded.
                                        if (!CurrentUser.HasAccess("CDR", "Project", "Application Types", application, INSPECTION, inspType, "Record Inspection Results", "Record Inspection Results") || !CurrentUser.HasAccess("CDR", "Project", "Status Codes", INSPECTION, "Record Inspection Results", "View", "Status", insp.ProjectApplication.ProjectApplicationStatus.Code))
                                        {
                                            keys.Add(insp.InspectionKey.ToString());
                                            bHasAccessFailureForAtLeastOneInspection = true;
                                            continue;
                                        }

                                        // The direct path records with no code violation and no
                                        // reinspection, and with both flags false.
                                        result = insp.RecordInspectionResult(inspection, (IInspectionCodeViolation)null, null,
                                                                    false, false);
                                        // The first failed record stops the loop. Inspections
                                        // already recorded stay recorded, and later ones are not
                                        // attempted.
                                        if (result.IsSuccess)
                                        { continue; }
                                        break;
                                    }
                                    else
                                    {
                                        no_rec = no_rec + " " + insp.InspectionKey + " ";
                                    }
                                }//for each
                               
                                // The access message is shown even when the other inspections were
                                // recorded. The keys are joined with ", ", so 12 and 15 read "12,
                                // 15".
                                if (bHasAccessFailureForAtLeastOneInspection)
                                {
                                    string[] inspectionsWithoutAcess = new string[keys.Count];
                                    keys.CopyTo(inspectionsWithoutAcess);
                                    OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", string.Join(", ", inspectionsWithoutAcess)));
                                }
                                // Reached only when the last record call succeeded or no call
                                // failed. The skipped list is reported by formatting the
                                // NotRecordGroup resource with the result code and the key list as
                                // arguments.
                                if (result.IsSuccess)
                                {
                                    if (no_rec != "" || no_sched != "")
                                    {

                                        string defaultKey = "NotScheduleGroup";
                                        string no_sched_str = LoadLocalString(defaultKey);
                                        defaultKey = "NotRecordGroup";
                                        string no_rec_str = LoadLocalString(defaultKey);
                                        string msg = "";
                                        if (no_sched != ""){msg = msg +  String.Format(no_sched_str, no_sched );}
                                        if (no_rec != "") { msg = msg + String.Format(no_rec_str, inspection.InspectionResult.Code, no_rec);}
                                        if (msg != "")
                                        {
                                            // The message box result replaces result, so if
                                            // showing it fails the view is not closed below.
                                            result = OpenMessageBox(msg);
                                        }


                                    }
                                }

                                if (result.IsSuccess)
                                {
                                    // Marks that a save happened so CloseGroupView passes true to
                                    // CloseView.
                                    SaveStateValue(UPDATED, true);
                                    if (result.IsSuccess)
                                    {
                                        result = CloseGroupView();
                                    }
                                }
                            }
                        }
                       
                    }
                }
            }
            return result;
        }


        public Result OnCodeViolationChange(object key)
        {
            Result result = Result.Success;
            try
            {
                // The violation to edit is looked up in the template inspection's
                // InspectionCodeViolations.
                IInspection inspection = (IInspection)CompList.GetByID(INSPECTION);
                if (inspection != null)
                {
                    IInspectionCodeViolation orgCodViol = null;
                    foreach (IInspectionCodeViolation CV in inspection.InspectionCodeViolations)
                    {
                        // The key is unboxed with (int), so a key boxed as any other type throws
                        // InvalidCastException, which the catch below shows in an error box.
                        if (CV.InspectionCodeViolationKey == (int)key)
                        {
                            orgCodViol = CV;
                            break;
                        }
                    }
                    if (orgCodViol != null)
                    {
                        // The child applet edits a copy, so the original changes only when
                        // UpdateCode writes the edited fields back.
                        IInspectionCodeViolation CodV = CreateCodeViolationCopy(orgCodViol);
                        result = CallChildApplet("Welririx.CDR.Project.ProjInspCodeViolationGroupApplet", UpdateCode, new object[] { inspection, CodV });
                    }
                    else
                    {
                        // No violation with that key exists on the template, so no child applet is
                        // opened.
                        OpenMessageBox(NOVIOLATION);
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }
        public Result OnCodeViolationAdd()
        {
            Result result = Result.Success;
            try
            {
                IInspection inspection = (IInspection)CompList.GetByID(INSPECTION);
                if (inspection != null)
                {
                    // Each call reads NextGridVal and so advances the counter: the first add
                    // passes 2, the second 3. LoadCode receives the child applet's reply.
                    result = CallChildApplet("Welririx.CDR.Project.ProjInspCodeViolationGroupApplet", LoadCode, new object[] { inspection, NextGridVal });

                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        public Result OnCloseInspections()
        {
            Result result = Result.Success;
            // Closes the modal view with true; the initial Success is discarded.
            result = CloseModalView(true);

            return result;
        }
        public Result OnReInspectionOkay()
        {
            Result result = Result.Success;
            bool ValidEmployee = true;
            if (ValidatePageControls())
            {
                IInspection ReInspect = (IInspection)CompList.GetByID(m_ProjReInspection);
                if (ReInspect != null)
                {
                    // A missing, empty or single-space AssignedTo leaves the reinspection
                    // unassigned and still valid; a named employee must be an inspector.
                    if (ReInspect.AssignedTo != null && ReInspect.AssignedTo.EmployeeID.Length > 0 && ReInspect.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        if (ReInspect.AssignedTo.IsInspector == true)
                        {
                            ReInspect.IsAssigned = true;
                        }
                        else
                        {
                            ValidEmployee = false;
                            // A non-inspector keeps the page open with a validation message on
                            // EBAssignedTo and nothing is saved.
                            result += DisplayMessage("NotAnInspector", GetDecoratedName("EBAssignedTo"));
                        }
                    }
                    else
                    {
                        ReInspect.IsAssigned = false;
                    }
                    if (ValidEmployee)
                    {
                        SaveStateValue(UPDATED, true);
                        // Closes the reinspection page, naming SaveInspection and passing two
                        // false flags, which matches that method's parameter list. UPDATED is set
                        // first so the later close reports a change.
                        result = CloseModalView("SaveInspection", false, false);
                    }
                }
                
            }
            return result;
        }
        public Result OnComplyOkay()
        {
            Result result = Result.Success;
            if (ValidatePageControls())
            {
                // Same close as OnReInspectionOkay, without the assignee check because the
                // compliance page has no assignee.
                SaveStateValue(UPDATED, true);
                result = CloseModalView("SaveInspection", false, false);
            }
            return result;
        }
        public Result SaveInspection(bool bUseDefault, bool bCloseStatus)
        {
            Result result = Result.Success;
            bool ValidEmployee = true;
            if (ValidatePageControls())
            {
                HashSet<string> keys = new HashSet<string>();
                bool bHasAccessFailureForAtLeastOneInspection = false;
                IInspection ReInspect = (IInspection)CompList.GetByID(m_ProjReInspection);
                if (ReInspect != null)
                {
                    // Repeats the assignee check from OnReInspectionOkay; a non-inspector here
                    // gets its message on ebInspBy.
                    if (ReInspect.AssignedTo != null && ReInspect.AssignedTo.EmployeeID.Length > 0 && ReInspect.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        if (ReInspect.AssignedTo.IsInspector == true)
                        {
                            ReInspect.IsAssigned = true;
                        }
                        else
                        {
                            ValidEmployee = false;
                            result += DisplayMessage("NotAnInspector", GetDecoratedName("ebInspBy"));
                        }
                    }
                    else
                    {
                        ReInspect.IsAssigned = false;
                    }
                    if (ValidEmployee)
                    {



                        IInspection inspection = (IInspection)CompList.GetByID(INSPECTION);
                        IInspectionCollection inspections = (IInspectionCollection)CompList.GetByID(INSPECTIONS);
                        IInspectionCodeViolation CodeViolation = (IInspectionCodeViolation)CompList.GetByID(m_ProjComplianceInfo);
                        // Recording happens only when all four components are registered: the
                        // template, the collection, the reinspection and the code violation, all
                        // of which InitView creates.
                        if (inspection != null && ReInspect != null && inspections != null && CodeViolation != null)
                        {


                            string no_rec = "";
                            string no_sched = "";
                            foreach (IInspection insp in inspections)
                            {
                                // Set on each inspection before its result is recorded, as on the
                                // direct path.
                                insp.ProcessCollectionsRecursively = true;

                                if (CDRUtils.ValidateFilterCode(CDRProductFamily.PROJECT, CDRFilterCodeGroupType.I, insp.InspectionType.InspectionTypeKey, inspection.InspectionResult.Code, CurrentUser))
                                {
                                    // The schedule formula runs only when a reinspection date was
                                    // entered and the type's formula handler key is above 1.
                                    if (ReInspect.ScheduledDateTime != NullDefault.DateTimeDefault && insp.InspectionType.ScheduleConditionFormula.HandlerKey > 1)
                                    {
                                        //See if the schedule date falls within acceptable boundary(Event Evalutaor Formula)
                                        object Result = null;
                                        // The formula gets the project application and the
                                        // reinspection. Only a Boolean false adds the key to
                                        // no_sched; null, a non-Boolean or true leave it out.
                                        // Either way the inspection is still recorded below, and
                                        // no_sched only feeds the message.
                                        result = ServerApplication.InvokeSpecificEvent(insp.InspectionType.ScheduleConditionFormula.HandlerKey, CurrentUser.UserInfo, out Result, new Object[] { insp.ProjectApplication, ReInspect });
                                        if (result.IsSuccess)
                                        {
                                            if (Result != null && Result.GetType() == typeof(Boolean) && !(bool)Result)
                                            {
                                                no_sched = no_sched + " " + insp.InspectionKey + " ";
                                            }
                                        }
                                    }
                                    string application = insp.InspectionType.ApplicationType.ApplicationType;
                                    string inspType = insp.InspectionType.Code;

                                    // Same per-inspection access rule as in OnInspectionSave: an
                                    // inspection failing either check is listed and skipped.
                                    if (!CurrentUser.HasAccess("CDR", "Project", "Application Types", application, INSPECTION, inspType, "Record Inspection Results", "Record Inspection Results") || !CurrentUser.HasAccess("CDR", "Project", "Status Codes", INSPECTION, "Record Inspection Results", "View", "Status", insp.ProjectApplication.ProjectApplicationStatus.Code))
                                    {
                                        keys.Add(insp.InspectionKey.ToString());
                                        bHasAccessFailureForAtLeastOneInspection = true;
                                        continue;
                                    }

                                    // This path records with the code violation and reinspection
                                    // from CompList and both flags true.
                                    result = insp.RecordInspectionResult(inspection, CodeViolation, ReInspect, true, true);
                                    if (result.IsSuccess)
                                    { continue; }
                                    // The first failed record ends the loop, leaving earlier
                                    // inspections recorded.
                                    break;
                                }
                                else
                                {
                                    no_rec = no_rec + " " + insp.InspectionKey + " ";
                                }
                            }//for each
                           


                            {
                                if (bHasAccessFailureForAtLeastOneInspection)
                                {
                                    string[] inspectionsWithoutAcess = new string[keys.Count];
                                    keys.CopyTo(inspectionsWithoutAcess);
                                    OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", string.Join(", ", inspectionsWithoutAcess)));
                                }
                                {
                                    {
                                        {
                                            if (result.IsSuccess)
                                            {
                                                if (no_rec != "" || no_sched != "")
                                                {
                                                    
                                                    string defaultKey = "NotScheduleGroup";
                                                    string no_sched_str = LoadLocalString(defaultKey);
                                                    defaultKey = "NotRecordGroup";
                                                    string no_rec_str = LoadLocalString(defaultKey);
                                                    string msg = "";
                                                    if (no_sched != "") { msg = msg + String.Format(no_sched_str, no_sched); }
                                                    // The message joins the NotScheduleGroup text,
                                                    // formatted with the no_sched keys, and the
                                                    // NotRecordGroup text, formatted with the result
                                                    // code and the no_rec keys, each only when its list
                                                    // is non-empty.
                                                    if (no_rec != "") { msg = msg + String.Format(no_rec_str, inspection.InspectionResult.Code, no_rec); }
                                                    if (msg != "")
                                                    {
                                                        result = OpenMessageBox(msg);
                                                    }
                                                   

                                                }
                                            }
                                            if (result.IsSuccess)
                                            {
                                                // Closes only if recording and any message
                                                // succeeded. UPDATED was set true by the OK handler
                                                // that led here.
                                                result = CloseGroupView();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        public Result OnProjInspectionPopup()
        {
            Result result = Result.Success;
            object[] key = new object[1];
            // The popup applet gets a single argument, true.
            key[0] = true;

            // Remembers the calling control for PopupClosed, as in OnResultCodePopup.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = CallChildApplet("Welririx.CDR.Project.ProjInspectionPopupApplet", PopupClosed, key);
            return result;
        }


        /// <summary>
        /// Called when a child applet invokes a return to the calling applet.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            // Acts only when the child returned a GridState and a source control was stored; any
            // other return, including a plain close, returns Success and leaves the session entry
            // in place.
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                PerformToWindow = false;
                string SourceID = (string)VContext.Session[SessionPopupSource];
                // The entry is removed before the value is written, so a repeated callback cannot
                // write into the same control again. It is gone even when no row was selected.
                VContext.Session.Remove(SessionPopupSource);
                GridState gs = info[0] as GridState;
                if (gs.SelectedKey != null)
                {
                    // The selected key is converted to a string and written into the control that
                    // opened the popup.
                    return SetControlValue(SourceID, Converter.CastToString(gs.SelectedKey));
                }
            }
            return Result.Success;


        }
        public Result OnCancelClick()
        {
            // Passes whether any save path ran, so the caller learns whether something was
            // updated.
            bool UpdateOccurred = (bool)GetStateValue(UPDATED);
            return CloseModalView(UpdateOccurred);
        }
        public Result CloseGroupView()
        {
            bool doApplyChanges = true;
            // Always applies changes; the second flag reports whether a save set UPDATED.
            return CloseView(doApplyChanges, (bool)GetStateValue(UPDATED));
        }
        public Result OnClickUpdateStatus()
        {
            Result result = Result.Success;

            GridState gsViol = (GetControlValue(GetDecoratedName("gInspCodeViols")) as GridState);
            // The status popup opens only when at least one violation row is selected; otherwise a
            // validation message is set on the grid.
            if(gsViol != null && gsViol.SelectedRows.Count>0)
            {
                // The child is given no arguments; its reply arrives in UpdateCodeViolationStatus.
                result = CallChildApplet("Welririx.CDR.Project.ProjUpdateCodeViolationStatusApplet", UpdateCodeViolationStatus, new object[] { });
            }
            else
            {
                result += DisplayMessage("GridEntryMustBeSelected", GetDecoratedName("gInspCodeViols"));
            }
            return result;
        }

        public Result UpdateCodeViolationStatus(params object[] obj)
        {
            Result result = Result.Success;
            // Expects the popup's reply in order: obj[0] the new status code, obj[1] the status
            // DateTime, obj[2] a comment.
            if (obj != null && obj.Length > 0)
            {
                GridState gsViol = (GetControlValue(GetDecoratedName("gInspCodeViols")) as GridState);
                if (gsViol != null && gsViol.SelectedRows.Count > 0)
                {
                    GridState.GridRowCollection rows = gsViol.SelectedRows;
                    IInspectionCodeViolationCollection violations = (IInspectionCodeViolationCollection)NewComponent("Welririx.CDR.Project.InspectionCodeViolationCollection", CurrentUser);
                    if (violations != null)
                    {
                        foreach (GridState.GridRow gsDataGridRow in rows)
                        {
                            // The row key is read from the cell with internal column ID
                            // InspectionCodeViolationKey.
                            GridState.GridCell idCell = gsDataGridRow.Cells.GetByInternalColumnID("InspectionCodeViolationKey");
                            // Processing stops at the first earlier failure, or at a row whose key
                            // cell is not bound to InspectionCodeViolationKey.
                            if (!result.IsSuccess || !idCell.Column.Bind.Equals("InspectionCodeViolationKey")) { break; }

                            IInspectionCodeViolation v = (IInspectionCodeViolation)NewComponent("Welririx.CDR.Project.InspectionCodeViolation", CurrentUser);
                            if (v != null)
                            {
                                v.InspectionCodeViolationKey = Converter.CastToInt(idCell.Value);
                                // Each selected violation is reloaded from storage by key before
                                // it is changed, and load failures accumulate in result.
                                result += v.LoadByKey();
                                if (result.IsSuccess)
                                {

                                  
                                    string newStatus = Converter.CastToString(obj[0]);
                                    DateTime statusDate = ((DateTime)(obj[1]));
                                    string comment = Converter.CastToString(obj[2]);

                                    // Fields equal to NullDefault values are treated as not
                                    // entered and leave the loaded value unchanged.
                                    if (!newStatus.Equals(NullDefault.StringDefault))
                                    {
                                        v.ViolationStatus.Code = newStatus;
                                    }
                                    if (!statusDate.Equals(NullDefault.DateTimeDefault))
                                    {
                                        v.StatusDateTime = statusDate;
                                    }
                                    // An existing comment gets the new one appended after a double
                                    // break, with earlier double breaks first folded to single
                                    // ones. "A<br><br>B" plus "C" becomes "A<br>B<br><br>C". With
                                    // no existing comment the new value replaces it, even when
                                    // that value is the default too.
                                    if (!v.Comments.Equals(NullDefault.StringDefault))
                                    {
                                        if (!comment.Equals(NullDefault.StringDefault))
                                        {
                                            v.Comments = v.Comments.Replace("<br><br>", "<br>") + "<br><br>" + comment;
                                        }
                                    }
                                    else
                                    {
                                        v.Comments = comment;
                                    }
                      
                                    violations.Add(v);
                                }
                            }
                        }
                        // Bulk update runs only if every selected row loaded without error, so a
                        // partial selection is never written.
                        if (result.IsSuccess)
                        {
                            result += violations.ManageBulkUpdateCodeViolation();
                            if (result.IsSuccess)
                            {
                                // After a successful update the grid is rebuilt from stored data.
                                result += RefreshGrids(gsViol);
                            }
                        }
                    }
                }
            }
            return result;
        }
        private Result RefreshGrids(GridState grdCodeViolationState)
        {
            Result result = Result.Success;
            //Reload the collection from the database
            result += LoadCodeViolationCollection();

            if (result.IsSuccess)
            {
                // Skipped when the reload failed, so the grid keeps its previous rows.
                result += grdCodeViolationState.Refresh(true);
            }
            return result;
        }


        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result result = Result.Success;

            string strResourceMessage = NullDefault.StringDefault;

            // The message text comes from this applet's resource strings under the given message
            // ID.
            result += ServerApplication.Strings.LoadLocalString(ref strResourceMessage, this, p_strMsgID);

            if (result.IsSuccess)
            {
                // A control ID equal to NullDefault.StringDefault means no target control, so a
                // warning box is shown; otherwise the text becomes a validation message on that
                // control.
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    result += OpenMessageBox(strResourceMessage, CmdShowMessageBox.MessageBoxType.Warning);
                }
                else
                {
                    result += Page.AddCommand(new CmdSetValidationMsg(p_strControlID, strResourceMessage));
                }

                if (!result.IsSuccess)
                {
                    // A failure while showing the message adds an error Result with
                    // FAILEDOperation.
                    result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "DisplayMessage() failed.");
                }
            }
            else
            {
                // A resource that could not be read adds an error Result with
                // UNABLEToReadResource, and nothing is shown.
                result += new Result(this, ResultCodesApplet.UNABLEToReadResource, ResultSeverity.Error, "Unable to read resource file in DisplayMessage().");
            }
            return result;
        }
        #endregion RULE METHODS   
        #region PRIVATE METHODS
        /// <summary>
        /// keys[0] is the edited copy from OnCodeViolationChange; a close without saving hands back
        /// false, which changes nothing. Matching is by key, and if nothing matches, nothing is written.
        /// </summary>
        public Result UpdateCode(params object[] keys)
        {
            Result result = Result.Success;

                if (keys.Length > 0 && keys[0] is IInspectionCodeViolation)
                {
                    IInspectionCodeViolation CodV = (IInspectionCodeViolation)(keys[0]);
                    IInspection inspection = (IInspection)CompList.GetByID(INSPECTION);
                    // Eight fields are copied back one by one; the key stays as it was. This is
                    // the same field set that CreateCodeViolationCopy copies out.
                    foreach (IInspectionCodeViolation CV in inspection.InspectionCodeViolations)
                    {
                        if (CV.InspectionCodeViolationKey == CodV.InspectionCodeViolationKey)
                        {
                            CV.CodeViolation.Code = CodV.CodeViolation.Code;
                            CV.CodeViolation.Description = CodV.CodeViolation.Description;
                            CV.ViolationDateTime = CodV.ViolationDateTime;
                            CV.ViolationStatus.Code = CodV.ViolationStatus.Code;
                            CV.StatusDateTime = CodV.StatusDateTime;
                            CV.Location = CodV.Location;
                            CV.Comments = CodV.Comments;
                            CV.CodeViolation.CodeText = CodV.CodeViolation.CodeText;
                            break;
                        }
                    }
                    // The grid is refreshed so the edited values show without a reload from
                    // storage.
                    GridState CodViols = (GridState)GetControlValueContaining("gInspCodeViols");
                    if (CodViols != null)
                    {
                        CodViols.Refresh(true);
                    }
                }
           
            return result;
        }
        /// <summary>
        /// Load the Code with the data entered on the popups
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public Result LoadCode(params object[] keys)
        {
            Result result = Result.Success;

                if (keys.Length > 0)
                {
                    // keys[0] is cast directly to bool, so a non-bool first argument throws
                    // InvalidCastException, and no catch here handles it.
                    bool ClosePopup = (bool)keys[0];
                    if (ClosePopup)
                    {
                        GridState CodViols = (GridState)GetControlValueContaining("gInspCodeViols");
                        if (CodViols != null)
                        {
                            IInspection inspection = (IInspection)CompList.GetByID(INSPECTION);
                            // The grid refreshes only when the child reports true.
                            CodViols.Refresh(true);
                        }
                    }
                }
            
            return result;
        }
        private IInspectionCodeViolation CreateCodeViolationCopy(IInspectionCodeViolation CodeV)
        {
            // Builds a detached copy with the same key and the same eight fields that UpdateCode
            // copies back. A null input or a failed component creation returns null.
            IInspectionCodeViolation CodV = null;
            try
            {
                CodV = (IInspectionCodeViolation)NewComponent("Welririx.CDR.Project.InspectionCodeViolation");
                if (CodeV != null && CodV != null)
                {
                    CodV.InspectionCodeViolationKey = CodeV.InspectionCodeViolationKey;
                    CodV.CodeViolation.Code = CodeV.CodeViolation.Code;
                    CodV.CodeViolation.Description = CodeV.CodeViolation.Description;
                    CodV.ViolationDateTime = CodeV.ViolationDateTime;
                    CodV.ViolationStatus.Code = CodeV.ViolationStatus.Code;
                    CodV.StatusDateTime = CodeV.StatusDateTime;
                    CodV.Location = CodeV.Location;
                    CodV.Comments = CodeV.Comments;
                    CodV.CodeViolation.CodeText = CodeV.CodeViolation.CodeText;
                }
                else
                {
                    CodV = null;
                }
            }
            catch (Exception e)
            {
                // Exceptions are shown in an error box rather than returned.
                OpenErrorBox(e);
            }
            return CodV;
        }
        #endregion
        private Result LoadCodeViolationCollection()
        {
             
           
                Result result = Result.Success;
                // Reset first, so the flag stays false if either component is missing or no
                // violation qualifies.
                DisplayViolations = false;
                IInspectionCollection Inspections = (IInspectionCollection)CompList.GetByID(INSPECTIONS);

                IInspectionCodeViolationCollection codeViolationCollection = (IInspectionCodeViolationCollection)CompList.GetByID(m_InspectionCodeViolationInfo);

                if (Inspections != null && codeViolationCollection != null)
                {
                    // The collection is emptied before each rebuild, so repeated calls do not add
                    // duplicates.
                    result += codeViolationCollection.Clear();
                    if (result.IsSuccess)
                    {
                        foreach (IInspection Inspection in Inspections)
                        {
                            // Walks every violation of every loaded inspection.
                            foreach (IInspectionCodeViolation ViolC in Inspection.InspectionCodeViolations)
                            {
                                // The owning inspection is reloaded by key inside the inner loop,
                                // so it reloads once per violation, and any failure accumulates in
                                // result.
                                result += Inspection.LoadByKey();
                                if (result.IsSuccess && ViolC != null)
                                {

                                    // Only violations with no status object, or a status code of a
                                    // single space, enter the collection.
                                    if (ViolC.ViolationStatus == null || ViolC.ViolationStatus.Code.CompareTo(" ") == 0)
                                    {
                                        result += codeViolationCollection.Add(ViolC);
                                        if (result.HasFailed)
                                        {
                                           // A failed add leaves this inspection's remaining
                                           // violations; the outer loop continues with the next
                                           // inspection.
                                           break;
                                        }
                                    }

                                }
                            }

                            
                        }
                    }
                    if (result.IsSuccess)
                    {
                        // Violations are shown only when the whole rebuild succeeded and at least
                        // one was collected.
                        if (codeViolationCollection.Count > 0)
                        {
                            DisplayViolations = true;
                        }
                    }

                }

           
            return result;


        }


    }
}
