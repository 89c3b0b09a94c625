/*
 * Child applet that shows the log entries of one inspection detail. InitView turns the key into a
 * string and creates a detail and a log collection, which it stores in CompList under "Detail" and
 * "DetailLog". It loads the detail by key, loads the logs only if that succeeded, and then opens
 * the log page in a window.
 */
using System;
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
    public class ProjInspectionDetailLogApplet : Welririx.UI.Web.ChildVisualApplet
    {
        // Private members
        private const String m_DETAIL = "Detail";
        private const String m_DETAILLOG = "DetailLog";

        protected override Result SetDefaultValues()
        {
            Result rs = Result.Success;
            try
            {
                rs = base.SetDefaultValues();
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return rs;
        }

        //This page is initialized from Inspection / detail page 
        //View Logs button is clicked
        public Result InitView(object oKey)
        {
            Result rs = Result.Success;
            try
            {
                // An empty key string skips loading, so the window opens with new, unloaded
                // components; a non-numeric key makes int.Parse throw, and the error box shows it.
                String key = oKey.ToString();

                IInspectionDetail oInspDetail = (IInspectionDetail)NewComponent("Welririx.CDR.Project.InspectionDetail");
                IInspectionDetailLogCollection oInspDetailLogs = (IInspectionDetailLogCollection)NewComponent("Welririx.CDR.Project.InspectionDetailLogCollection");
                if (oInspDetail != null && oInspDetailLogs != null)
                {
                    this.CompList.Add(oInspDetail, m_DETAIL);
                    this.CompList.Add(oInspDetailLogs, m_DETAILLOG);
                    if (key.Length > 0)
                    {
                        oInspDetail.InspectionDetailKey = int.Parse(key);
                        oInspDetailLogs.InspectionDetail = int.Parse(key);
                        rs = oInspDetail.LoadByKey();
                        if( rs.IsSuccess )
                        {
                            // The returned rs is the result of the last load attempted, either the
                            // detail load or the log load.
                            rs = oInspDetailLogs.Load();
                        }
                    }
                    // The window opens after the key branch whether or not loading succeeded, as
                    // long as both components were created.
                    OpenWindow(PagePath + "/ProjInspectionDetailLog.aspx",
                                       673, 
                                       536);
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return rs;
        }
    }
}
