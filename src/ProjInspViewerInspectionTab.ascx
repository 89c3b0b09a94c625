<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<table>
<tr><td><wx:Label ID="lblInspTypeDesc" runat="server" Caption="Type" Bind="Inspection.InspectionType.Description" /></td>
    <td><wx:Label ID="lblTypeNo" runat="server" Caption="Type #" Bind="Inspection.InspectionTypeNumber" /></td></tr>
<tr><td><wx:EditBox ID="ebScheduledDateTime" runat="server" Caption="Scheduled On" Bind="Inspection.ScheduledDateTime" DataType="DateTime" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebTimePreference" runat="server" Caption="Time Preference" Bind="Inspection.TimePreference" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" ReadOnly="true" /></td>
    <td><wx:Label ID="lblScheduledBy" runat="server" Caption="Scheduled By" Bind="Inspection.ScheduledBy.EmployeeID" /></td></tr>
<tr><td><wx:EditBox ID="ebCallDateTime" runat="server" Caption="Called On" Bind="Inspection.CallDateTime" DataType="DateTime" ReadOnly="true" /></td>
    <td><wx:Label ID="lblCallBy" runat="server" Caption="Called By" Bind="Inspection.CallBy.EmployeeID" /></td></tr>
<tr><td><wx:EditBox ID="ebInspLocation" runat="server" Caption="Location" Bind="Inspection.Location" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebInspSameTripInsp" runat="server" Caption="Same Trip Inspection #" Bind="Inspection.SameTripInspection" DataType="Integer" Method="OnProjInspectionPopup" ReadOnly="true" /></td></tr>
<tr><td><wx:Label ID="lblInspStatus" runat="server" Caption="Status" Bind="Inspection.InspectionStatus" /></td>
    <td><wx:CheckBox ID="ckIsAssigned" runat="server" Caption="Assigned" Bind="Inspection.IsAssigned" ReadOnly="true" /></td></tr>
</table>
