<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<table>
<tr><td><wx:Label ID="lblApStatus" runat="server" Caption="Application Status" Bind="Inspection.ProjectApplication.ProjectApplicationStatus.Description" /></td></tr>
<tr><td><wx:Label ID="lblMilestone" runat="server" Caption="Milestone" Bind="Inspection.ProjectApplication.ProcessState.Description" /></td></tr>
<tr><td><wx:Label ID="lblExpires" runat="server" Caption="Application Expires" Bind="Inspection.ProjectApplication.ExpireDateTime" /></td></tr>
<tr><td><wx:Label ID="lblScheduleCondition" runat="server" Caption="Schedule Condition" Bind="Inspection.InspectionType.ScheduleConditionFormula.HandlerDisplayName" /></td></tr>
</table>
