<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Project Application</title></head>
<body>
<form id="form1" runat="server">
<h1>Project Application</h1>
<wx:GroupBox ID="gbApplication" runat="server" Caption="Application">
<table>
<tr><td><wx:EditBox ID="ebApplicationNumber" runat="server" Caption="A/P #" Bind="ProjectApplication.ApplicationNumber" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebApplicationType" runat="server" Caption="Application Type" Bind="ProjectApplication.ApplicationType.ApplicationType" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebStatus" runat="server" Caption="Status" Bind="ProjectApplication.ProjectApplicationStatus.Code" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebStatusDescription" runat="server" Caption="Status Description" Bind="ProjectApplication.ProjectApplicationStatus.Description" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="ProjectApplication.Description" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebMilestone" runat="server" Caption="Milestone" Bind="ProjectApplication.ProcessState.Description" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebInspector" runat="server" Caption="Inspector" Bind="ProjectApplication.AssignedInspector.EmployeeID" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebExpires" runat="server" Caption="Expires" Bind="ProjectApplication.ExpireDateTime" ReadOnly="true" /></td></tr>
</table>
</wx:GroupBox>
<wx:GroupBox ID="gbSite" runat="server" Caption="Site">
<table>
<tr><td><wx:EditBox ID="ebStreetNumber" runat="server" Caption="Street #" Bind="ProjectApplication.Address.StreetNumber" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebStreetName" runat="server" Caption="Street" Bind="ProjectApplication.Address.StreetName" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebCity" runat="server" Caption="City" Bind="ProjectApplication.Address.City" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebParcel" runat="server" Caption="Parcel #" Bind="ProjectApplication.Parcel.ParcelNumber" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebProperty" runat="server" Caption="Property" Bind="ProjectApplication.Property.Description" ReadOnly="true" /></td></tr>
</table>
</wx:GroupBox>
<wx:GroupBox ID="gbDetails" runat="server" Caption="Details">
<wx:Grid ID="gridApplicationDetails" runat="server" Bind="ProjectApplication.Details" KeyColumn="ApplicationDetailKey" EmptyText="No details.">
<wx:GridColumn ID="gcDetailType" runat="server" Header="Detail" Bind="ApplicationDetailType.Description" />
<wx:GridColumn ID="gcDetailValue" runat="server" Header="Value" Bind="DetailValue" />
<wx:GridColumn ID="gcDetailComments" runat="server" Header="Comments" Bind="Comments" />
</wx:Grid>
</wx:GroupBox>
<wx:GroupBox ID="gbInspections" runat="server" Caption="Inspections">
<wx:Grid ID="gridInspections" runat="server" Bind="ProjectApplication.Inspections" KeyColumn="InspectionKey" SortColumn="gcScheduled" EmptyText="No inspections.">
<wx:GridColumn ID="gcInspectionKey" runat="server" Header="Inspection #" Bind="InspectionKey" Zoom="Welririx.CDR.Project.ProjInspectionViewerApplet" ZoomColumn="gcInspectionKey" />
<wx:GridColumn ID="gcType" runat="server" Header="Type" Bind="InspectionType.Code" />
<wx:GridColumn ID="gcScheduled" runat="server" Header="Scheduled On" Bind="ScheduledDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcAssigned" runat="server" Header="Assigned To" Bind="AssignedTo.EmployeeID" />
<wx:GridColumn ID="gcResult" runat="server" Header="Result" Bind="InspectionResult.Code" />
<wx:GridColumn ID="gcResultDate" runat="server" Header="Result Date" Bind="ResultDateTime" DataType="DateTime" />
</wx:Grid>
</wx:GroupBox>
<wx:NavigationBar ID="nbViewer" runat="server">
<wx:Button ID="btRecordResults" runat="server" Text="Record Results" Method="OnRecordResults" />
<wx:Button ID="btSchedule" runat="server" Text="Schedule Inspections" Method="OnScheduleInspections" />
<wx:Button ID="btClose" runat="server" Text="Close" Method="OnClose" />
</wx:NavigationBar>
</form>
</body>
</html>
