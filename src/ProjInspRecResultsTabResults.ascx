<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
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
