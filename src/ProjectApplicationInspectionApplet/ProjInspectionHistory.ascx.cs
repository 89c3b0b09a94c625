/*
 * Code-behind for an inspection history user control that declares a link label and a history grid
 * whose columns cover the inspection type, partial flag, result, assignment, call, schedule, time
 * preference, inspector, start and completion times, location and comments. No data is loaded
 * here; Page_Load is empty and no handler is attached in this class.
 */
namespace ProjectApplicationInspectionApplet {
    using System;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.Core;
    using Welririx.Common;
    using Welririx.Core.Data;
    using Welririx.Core.Data.Paging;
    using Welririx.UI.Web.Applet;
   
    public class ProjInspectionHistory : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.Label recordResultsLink;
        protected Welririx.UI.Web.Controls.Grid historyGrid;
        protected GridColumn gcKey;
        protected GridColumn gcType;
        protected GridColumn gcTypeNo;
        protected GridColumn gcPartial;
        protected GridColumn gcResult;
        protected GridColumn gcResultDate;
        protected GridColumn gcResultBy;
        protected GridColumn gdAssignedTo;
        protected GridColumn gcCallDateTime;
        protected GridColumn gcCallBy;
        protected GridColumn gcScheduleDate;
        protected GridColumn gcScheduledBy;
        protected GridColumn gcTimePreference;
        protected GridColumn gcInspectedBy;
        protected GridColumn gcStartDateTime;
        protected GridColumn gcCompletedDateTime;
        protected GridColumn gcLocation;
        protected GridColumn gcComments; 
       
        protected void Page_Load(object sender, System.EventArgs e)
        {
           
        }
      
    }
}
