/*
 * Child applet that opens a modal page for adding or updating one code violation of an inspection.
 * Each InitView overload saves a mode ("Add" or "Update") and a key in state. It then puts the
 * inspection and the violation into CompList and opens the modal window. OnCodeSave reads both
 * back. In Add mode it stamps the saved key onto the new violation, appends it to the inspection's
 * collection and closes with true; in Update mode it closes handing back the violation object.
 * SetDefaultValues and CleanUpStateSettings reset the shared state, and PopupClosed copies a popup
 * grid's selected key into a named control.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.AccessControl;
using Welririx.Core.Exceptions;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.Search;
using Welririx.UI.Web.KeyFilter;
using Welririx.Core.Session;
using Welririx.Core.Reflection.ND;
using Welririx.Core.Log;
using Welririx.UI.Web.Events;
using Welririx.Core.Administration;

namespace Welririx.CDR.Project
{
    public partial class ProjInspCodeViolationGroupApplet: Welririx.UI.Web.ChildVisualApplet
    {
        //Constants, bus objs collection names
        private const String m_CodeV = "InspectionCodeViolation";
        /// <summary>
        /// CompList IDs for the inspection and the edited violation; InitView stores under them and
        /// OnCodeSave looks them up with the same IDs.
        /// </summary>
        private const String m_APPL = "Inspection";
        /// <summary>
        /// State key for the violation key: SetDefaultValues sets it to 1, InitView overwrites it,
        /// and Add mode copies it onto the new violation.
        /// </summary>
        private const String DUMMYKEY = "DummyKey";

        public ProjInspCodeViolationGroupApplet()
        {
        }

        protected override string PageUrl
        {
            get { return PagePath + "/ProjInspCodeViolation.aspx"; }
        }

        protected string SessionPopupSource
        {
            // Session key unique to this applet instance; for an instance id "abc" it is
            // "abc_SOURCE". PopupClosed reads it and removes it.
            get { return VContext.InstanceId  + "_SOURCE"; }
        }
        
        #region Handlers for UI events
        public Result OnCloseCondition()
        {
            Result rs = Result.Success;
            // Held components are dropped before closing; the view closes with a false payload,
            // unlike the true passed after a successful Add save.
            this.CompList.Clear();
            rs = this.CloseModalView(true, new object[] { false });

            return rs;
        }

       protected override Result InitialLoad()
       {
          Result res = Result.Success;
          try
          {
            res = base.InitialLoad();
          }
          catch (Exception ex)
          {
             // If base loading throws, the error box is shown and the method still returns the
             // initial Success.
             OpenErrorBox(ex);
          }
          return res;
       }

       #endregion Handlers for UI events

        #region InitView methods
        //This page is initialized from inspection page and
        //is used for create new or updating existing inspection code violation
        public Result InitView(IInspection oInspection, int dViolationKey)
        {
            Result rs = Result.Success;
            try
            {
                this.SaveStateValue("CurrentMode", "Add");
                // The caller-supplied key is kept so that OnCodeSave can assign it to the new
                // violation in Add mode.
                this.SaveStateValue(DUMMYKEY, dViolationKey);
                this.CompList.Add(oInspection, m_APPL);

                IInspectionCodeViolation newViolation 
                    = (IInspectionCodeViolation)ServerApplication.NewComponent("Welririx.CDR.Project.InspectionCodeViolation", null, CurrentUser);

                // The violation is stored only when component creation returns an object.
                if (newViolation != null)
                {
                    this.CompList.Add(newViolation, m_CodeV);
                }

                rs = OpenModalWindow(PageUrl, 700, 636, "CodeViolation");
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return rs;
        }
        //This page is also initialized from inspection page and
        //is used for viewing or updating existing inspection code violation

        public Result InitView(IInspection oInspection, IInspectionCodeViolation oViolationCopy)
        {
            Result rs = Result.Success;
            try
            {
                this.SaveStateValue("CurrentMode", "Update");
                // In Update mode the saved key is the existing violation's own key; the Update
                // branch of OnCodeSave does not read it.
                this.SaveStateValue(DUMMYKEY, oViolationCopy.InspectionCodeViolationKey);
                this.CompList.Add(oInspection, m_APPL);
                
                if (oViolationCopy != null)
                {
                    this.CompList.Add(oViolationCopy, m_CodeV);
                }

                rs = OpenModalWindow(PageUrl, 700, 636, "CodeViolation");
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return rs;
        }

        #endregion//  InitView methods

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Removes the mode, the popup source and the stored key so that a later use of the
            // applet starts without them.
            this.ClearStateValue("CurrentMode");
            this.ClearStateValue(SessionPopupSource);
            this.ClearStateValue(DUMMYKEY);
        }

        protected override Result SetDefaultValues()
        {
            Result rs = Result.Success;
            try
            {
                this.SaveStateValue("CurrentMode", "");
                // The key defaults to 1 and the mode to empty until an InitView call replaces
                // them.
                this.SaveStateValue(DUMMYKEY, 1);
                rs = base.SetDefaultValues();
                if (this.CompList != null)
                    this.CompList.Clear();
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return rs;
        }

        public Result OnCodeSave()
        {
            Result rs = Result.Success;
            IInspection oInspection = (IInspection)CompList.GetByID(m_APPL);
            IInspectionCodeViolation oNewViolation = (IInspectionCodeViolation)CompList.GetByID(m_CodeV);

            // Validate Inspection object & controls on page
            if (oInspection != null && ValidatePageControls())
            {
                //distinguish operation mode - adding or updating inspection code violation
                String sMode = (String)GetStateValue("CurrentMode");
                // The mode is "Add" only after the first InitView overload; "Update" or the empty
                // default from SetDefaultValues goes to the else branch.
                if (sMode == "Add")
                {
                    //update "dummy" key value
                    oNewViolation.InspectionCodeViolationKey = (int)GetStateValue(DUMMYKEY);
                    // The new violation, now carrying the saved key, is appended to the inspection
                    // held in CompList.
                    oInspection.InspectionCodeViolations.Add(oNewViolation);
                    // Nothing above changes rs, so it is still Success and the close always
                    // follows in this branch.
                    if (rs.IsSuccess)
                    {
                        this.CompList.Clear();
                        rs = this.CloseModalView(true, true);
                    }
                }
                else //Update mode
                {
                    if (rs.IsSuccess)
                    {
                        this.CompList.Clear();
                        // Update mode closes by returning the edited violation object itself to
                        // the caller instead of a true flag.
                        rs = CloseModalView(oNewViolation);
                    }
                }
            }
            // Success is also returned when the inspection is missing or page validation fails;
            // the modal then stays open and CompList is kept.
            return rs;
        }

        public Result PopupClosed(params object[] info)
        {
            // Acts only when the first argument is a GridState and a source control name is
            // recorded in the session for this instance.
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                String sControlName = (String)VContext.Session[SessionPopupSource];
                // The entry is removed before use, so a later popup close with no new source
                // recorded is ignored.
                VContext.Session.Remove(SessionPopupSource);
                // Cast info elemetn into GridState and use SelectedKey object to copy to
                // parent applet data control
                GridState state = info[0] as GridState;
                if (state.SelectedKey != null)
                {
                    // The selected key is converted to a string and written into the control named
                    // by the session entry; a null selection leaves the control unchanged.
                    return SetControlValue(sControlName, Converter.CastToString(state.SelectedKey));
                }
            }

            return Result.Success;
        }
    }
}
