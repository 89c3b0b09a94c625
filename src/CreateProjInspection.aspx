<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Create Inspection</title></head>
<body>
<form id="form1" runat="server">
<h1>Create Inspection</h1>
<wx:GroupBox ID="gbInspection" runat="server" Caption="Inspection">
<table>
<tr><td><wx:EditBox ID="ebApplicationNumber" runat="server" Caption="Application #" Bind="Inspection.ProjectApplication.ApplicationNumber" Method="ProjApplicationsPopup" Required="true" /></td></tr>
<tr><td><wx:EditBox ID="ebInspectionType" runat="server" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" Method="ProjInspectionTypePopup" Required="true" /></td>
    <td><wx:EditBox ID="ebInspectionDescription" runat="server" Caption="Description" Bind="Inspection.InspectionType.Description" /></td></tr>
<tr><td><wx:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="Inspection.Location" /></td></tr>
<tr><td><wx:EditBox ID="ebScheduledDateTime" runat="server" Caption="Scheduled On" Bind="Inspection.ScheduledDateTime" DataType="DateTime" /></td>
    <td><wx:EditBox ID="ebTimePreference" runat="server" Caption="Time Preference" Bind="Inspection.TimePreference" /></td></tr>
<tr><td><wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" /></td></tr>
</table>
</wx:GroupBox>
<wx:GroupBox ID="gbResult" runat="server" Caption="Result">
<table>
<tr><td><wx:EditBox ID="ebInspectionResult" runat="server" Caption="Result" Bind="Inspection.InspectionResult.Code" Method="OnResultCodePopup" /></td>
    <td><wx:EditBox ID="ebResultDateTime" runat="server" Caption="Result Date" Bind="Inspection.ResultDateTime" DataType="DateTime" /></td></tr>
<tr><td><wx:EditBox ID="ebInspBy" runat="server" Caption="Inspected By" Bind="Inspection.InspectedBy.EmployeeID" /></td>
    <td><wx:CheckBox ID="ckPartial" runat="server" Caption="Partial" Bind="Inspection.IsPartial" /></td></tr>
<tr><td><wx:EditBox ID="ebStartDateTime" runat="server" Caption="Started" Bind="Inspection.StartDateTime" DataType="DateTime" /></td>
    <td><wx:EditBox ID="ebCompletedDateTime" runat="server" Caption="Completed" Bind="Inspection.CompletedDateTime" DataType="DateTime" /></td></tr>
<tr><td><wx:EditBox ID="ebInspHrs" runat="server" Caption="Hours" Bind="Inspection.InspectionHours" DataType="Decimal" /></td>
    <td><wx:EditBox ID="ebSameTripInspNo" runat="server" Caption="Same Trip Inspection #" Bind="Inspection.SameTripInspection" DataType="Integer" Method="OnProjInspectionPopup" /></td></tr>
<tr><td><wx:EditBox ID="ebOdometerStart" runat="server" Caption="Odometer Start" Bind="Inspection.OdometerStart" DataType="Decimal" /></td>
    <td><wx:EditBox ID="ebOdometerStop" runat="server" Caption="Odometer Stop" Bind="Inspection.OdometerStop" DataType="Decimal" /></td></tr>
</table>
<wx:HTMLComments ID="ebComments" runat="server" Caption="Comments" Bind="Inspection.Comments" />
</wx:GroupBox>
<wx:NavigationBar ID="nbCreateProjInspection" runat="server">
<wx:Button ID="btnSave" runat="server" Text="Save" Method="SaveProjInspection" />
<wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
</wx:NavigationBar>
</form>
</body>
</html>
