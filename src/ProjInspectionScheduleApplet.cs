/*
 * Sets up project-inspection scheduling by supplying the values InspectionScheduleBaseApplet reads
 * through property overrides. These are the component-list id, the IInspection component type, the
 * schedule view page, and the title and size of the window.
 */
using System;
using System.Web.UI;

using Welririx.CDR;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Summary description for ProjInspectionScheduleApplet.
	/// </summary>
    public class ProjInspectionScheduleApplet : InspectionScheduleBaseApplet
	{
        /// <summary>
        /// Returned by CompListID as the component-list id for the scheduled inspections.
        /// </summary>
        private const string m_ProjInspection = "Inspection";

        protected override string CompListID
        {
            get
            {
                return m_ProjInspection;
            }
        }
        
        protected override System.Type ComponentType
        {
            get
            {
                return typeof(IInspection);
            }
        }

        /// <summary>
        /// Together with Width, this gives an 800 by 581 window.
        /// </summary>
        protected override int Height
        {
            get
            {
                return 581;
            }
        }
        
        protected override string Title
        {
            get
            {
                return "Schedule Project Inspections";
            }
        }
        
        protected override string ViewPage
        {
            get
            {
                // Page path relative to this applet's PagePath.
                return this.PagePath + "/ProjInspectionSchedule.aspx";
            }
        }
        
        protected override int Width
        {
            get
            {
                return 800;
            }
        }
    }
}
