<%@ Control Language="C#" Inherits="Welririx.CDR.Project.ProjInspectionPopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:SearchGridLayout ID="RG" runat="server">
<wx:GroupBox ID="gbSearchCriteria" runat="server" Caption="Search Criteria">
<table>
<tr><td><wx:SearchRange ID="srInspNo" runat="server" Caption="Inspection #" Bind="Inspection.InspectionKey" DataType="Integer" /></td>
    <td><wx:EditBox ID="ebApNumber" runat="server" Caption="A/P #" Bind="Inspection.ProjectApplication.ApplicationNumber" /></td></tr>
<tr><td><wx:EditBox ID="ebInspType" runat="server" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" /></td>
    <td><wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" /></td></tr>
</table>
<wx:UserControlContainer ID="uccAddress" runat="server" ContentPath="~/ProjInspectionPopupAddress.ascx" />
</wx:GroupBox>
<wx:Grid ID="gdSearch" runat="server" KeyColumn="gridColumn1" SortColumn="gridColumn1">
<wx:GridColumn ID="gridColumn1" runat="server" Header="Inspection #" Bind="Inspection.InspectionKey" />
<wx:GridColumn ID="gridColumn2" runat="server" Header="A/P #" Bind="Inspection.ProjectApplication.ApplicationNumber" />
<wx:GridColumn ID="gridColumn3" runat="server" Header="Inspection Type" Bind="Inspection.InspectionType.Code" />
<wx:GridColumn ID="gridColumn4" runat="server" Header="Scheduled On" Bind="Inspection.ScheduledDateTime" DataType="DateTime" />
<wx:GridColumn ID="gridColumn5" runat="server" Header="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
<wx:GridColumn ID="ADDRKEY" runat="server" Header="Address" Bind="Inspection.ProjectApplication.Address.AddressKey" SourceMoniker="Welririx.Property.AddressColumnsApplet" SourceMode="Compact" />
<wx:GridColumn ID="gridColumn6" runat="server" Header="Location" Bind="Inspection.Location" />
<wx:GridColumn ID="gridColumn10" runat="server" Header="Result" Bind="Inspection.InspectionResult.Code" />
<wx:GridColumn ID="gcApplKey" runat="server" Header="" Bind="Inspection.ProjectApplication.ProjectApplicationKey" HideAlways="true" />
</wx:Grid>
</wx:SearchGridLayout>
