/*
 * Holds a modal form for a bulk change of violation status. SetDefaultValues registers a
 * ViolationStatus component under "ViolationStatus", and InitView opens the page as a 560 by 360
 * modal window. InitialLoad fills the date box with today's server date. OnUpdateStatus checks any
 * entered code by loading it, then closes the window with the code, the date and the comment.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// Modal form for the bulk status change of code violations. OK returns
    /// (status code, status date, comment); an empty code or an empty date means "leave as it is".
    /// Cancel returns nothing.
    /// </summary>
    public class ProjUpdateCodeViolationStatusApplet : ChildVisualApplet
    {
        private const string m_Status = "ViolationStatus";

        protected override string PageUrl
        {
            get { return PagePath + "/ProjUpdateCodeViolationStatus.aspx"; }
        }

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            if (result.IsSuccess)
            {
                result += CompList.Add("Welririx.CDR.Project.ViolationStatus", m_Status);
            }
            return result;
        }

        public override Result InitView()
        {
            return OpenModalWindow(PageUrl, 560, 360, "Update Code Violation Status");
        }

        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
            result += SetControlValue("ebStatusDate", ServerApplication.GetDateNow().ToString(Converter.DateFormat));
            return result;
        }

        public Result OnUpdateStatus()
        {
            IViolationStatus status = (IViolationStatus)CompList.GetByID(m_Status);
            // A null or blank code becomes "", which skips the lookup and is returned as it
            // stands. A code with spaces around it is returned trimmed.
            string code = (status.Code ?? "").Trim();
            if (code.Length > 0)
            {
                Result found = status.LoadByKey();
                // A failed load and a load that finds no row are both refused. The method returns
                // the validation message on ebStatus instead of closing the window.
                if (found.HasFailed || found.IsNoDataFound)
                {
                    return SetValidationMessage("ebStatus", "Unknown violation status " + code + ".");
                }
            }
            // The date and the comment are read only after the code check passes.
            DateTime statusDate = Converter.CastToDateTime(GetControlValueContaining("ebStatusDate"));
            string comment = Converter.CastToString(GetControlValueContaining("hcComments")).Trim();
            return CloseModalView(code, statusDate, comment);
        }

        public Result OnCancel()
        {
            return CloseModalView();
        }
    }
}
