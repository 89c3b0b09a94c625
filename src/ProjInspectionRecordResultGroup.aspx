<%@ Page Language="C#" Inherits="Welririx.CDR.Project.ProjInspectionRecordResultGroup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Record Inspection Results</title></head>
<body>
<form id="form1" runat="server">
<h1>Record Results for Several Inspections</h1>
<wx:GroupBox ID="gbMain" runat="server" Caption="Result">
<table>
<tr><td><wx:EditBox ID="ebInspResult" runat="server" Caption="Result" Bind="Inspection.InspectionResult.Code" Method="OnResultCodePopup" Required="true" /></td>
    <td><wx:EditBox ID="ebInspResultDate" runat="server" Caption="Result Date" Bind="Inspection.ResultDateTime" DataType="DateTime" /></td></tr>
<tr><td><wx:EditBox ID="ebInspBy" runat="server" Caption="Inspected By" Bind="Inspection.InspectedBy.EmployeeID" /></td>
    <td><wx:EditBox ID="ebSameTripInspNo" runat="server" Caption="Same Trip Inspection #" Bind="Inspection.SameTripInspection" DataType="Integer" Method="OnProjInspectionPopup" /></td></tr>
<tr><td><wx:EditBox ID="ebInspStartedDate" runat="server" Caption="Started" Bind="Inspection.StartDateTime" DataType="DateTime" /></td>
    <td><wx:EditBox ID="ebInspComplDate" runat="server" Caption="Completed" Bind="Inspection.CompletedDateTime" DataType="DateTime" /></td></tr>
<tr><td><wx:EditBox ID="ebInspHrs" runat="server" Caption="Hours" Bind="Inspection.InspectionHours" DataType="Decimal" /></td>
    <td><wx:CheckBox ID="ckPartial" runat="server" Caption="Partial" Bind="Inspection.IsPartial" /></td></tr>
<tr><td><wx:EditBox ID="ebInspOdometerStart" runat="server" Caption="Odometer Start" Bind="Inspection.OdometerStart" DataType="Decimal" /></td>
    <td><wx:EditBox ID="ebInspOdometerStop" runat="server" Caption="Odometer Stop" Bind="Inspection.OdometerStop" DataType="Decimal" /></td></tr>
</table>
<wx:HTMLComments ID="hcComments" runat="server" Caption="Comments" Bind="Inspection.Comments" />
</wx:GroupBox>
<h2>Inspections</h2>
<wx:Grid ID="gInspections" runat="server" Bind="Inspections" KeyColumn="InspectionKey">
<wx:GridColumn ID="gcInspKey" runat="server" Header="Inspection #" Bind="InspectionKey" />
<wx:GridColumn ID="gcApNo" runat="server" Header="A/P #" Bind="ProjectApplication.ApplicationNumber" />
<wx:GridColumn ID="gcInspType" runat="server" Header="Inspection Type" Bind="InspectionType.Code" />
<wx:GridColumn ID="gcScheduled" runat="server" Header="Scheduled On" Bind="ScheduledDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcLocation" runat="server" Header="Location" Bind="Location" />
</wx:Grid>
<h2>Open Code Violations</h2>
<wx:UserControlContainer ID="uccSwap" runat="server" />
<h2>New Code Violations (recorded on every inspection)</h2>
<wx:Grid ID="gNewCodeViols" runat="server" Bind="Inspection.InspectionCodeViolations" KeyColumn="InspectionCodeViolationKey" EditMethod="OnCodeViolationChange" EmptyText="No new code violations.">
<wx:GridColumn ID="gcNewCode" runat="server" Header="Code" Bind="CodeViolation.Code" />
<wx:GridColumn ID="gcNewViolDate" runat="server" Header="Violation Date" Bind="ViolationDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcNewStatus" runat="server" Header="Status" Bind="ViolationStatus.Code" />
<wx:GridColumn ID="gcNewLocation" runat="server" Header="Location" Bind="Location" />
<wx:GridColumn ID="gcNewComments" runat="server" Header="Comments" Bind="Comments" />
</wx:Grid>
<wx:Button ID="btnAddViolation" runat="server" Text="Add Code Violation" Method="OnCodeViolationAdd" />
<wx:NavigationBar ID="nbInspectionResults" runat="server">
<wx:Button ID="nbSave" runat="server" Text="Save" Method="OnInspectionSave" />
<wx:Button ID="nbCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
</wx:NavigationBar>
</form>
</body>
</html>
