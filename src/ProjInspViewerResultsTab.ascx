<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<table>
<tr><td><wx:Label ID="lblResult" runat="server" Caption="Result" Bind="Inspection.InspectionResult.Code" /></td>
    <td><wx:Label ID="lblResultDesc" runat="server" Bind="Inspection.InspectionResult.Description" /></td></tr>
<tr><td><wx:Label ID="lblResultDate" runat="server" Caption="Result Date" Bind="Inspection.ResultDateTime" /></td>
    <td><wx:Label ID="lblResultBy" runat="server" Caption="Recorded By" Bind="Inspection.ResultBy.EmployeeID" /></td></tr>
<tr><td><wx:Label ID="lblInspectedBy" runat="server" Caption="Inspected By" Bind="Inspection.InspectedBy.EmployeeID" /></td>
    <td><wx:Label ID="lblPartial" runat="server" Caption="Partial" Bind="Inspection.IsPartial" /></td></tr>
<tr><td><wx:Label ID="lblStarted" runat="server" Caption="Started" Bind="Inspection.StartDateTime" /></td>
    <td><wx:Label ID="lblCompleted" runat="server" Caption="Completed" Bind="Inspection.CompletedDateTime" /></td></tr>
<tr><td><wx:Label ID="lblHours" runat="server" Caption="Hours" Bind="Inspection.InspectionHours" /></td>
    <td><wx:Label ID="lblOdometer" runat="server" Caption="Odometer Start" Bind="Inspection.OdometerStart" /></td></tr>
<tr><td><wx:Label ID="lblOdometerStop" runat="server" Caption="Odometer Stop" Bind="Inspection.OdometerStop" /></td></tr>
</table>
<wx:HTMLComments ID="hcInspComments" runat="server" Caption="Inspection Comments" Bind="Inspection.Comments" ReadOnly="true" />
