<%@ Control Language="C#" Inherits="Welririx.CDR.Project.ProjInspectionScheduleSearch" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<h1>Schedule Inspections</h1>
<wx:SearchGridLayout ID="RG" runat="server">
<wx:GroupBox ID="gbAPSearchCriteria" runat="server" Caption="Application">
<table>
<tr><td><wx:EditBox ID="ebApNumber" runat="server" Caption="A/P #" Bind="Inspection.ProjectApplication.ApplicationNumber" Method="ProjApplicationsPopup" /></td>
    <td><wx:EditBox ID="ebApplType" runat="server" Caption="Application Type" Bind="Inspection.ProjectApplication.ApplicationType.ApplicationType" /></td></tr>
<tr><td><wx:Label ID="lblAddress" runat="server" Text="Address" /></td>
    <td><wx:EditBox ID="ebAddrArea" runat="server" Caption="City" Bind="Inspection.ProjectApplication.Address.City" /></td></tr>
<tr><td><wx:EditBox ID="ebPriority" runat="server" Caption="Priority" Bind="Inspection.ProjectApplication.Priority" /></td></tr>
</table>
<wx:UserControlContainer ID="UserControlContainer2" runat="server" />
</wx:GroupBox>
<wx:GroupBox ID="gbInspSearchCriteria" runat="server" Caption="Inspection">
<table>
<tr><td><wx:EditBox ID="ebInspType" runat="server" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" Method="ShowInspectionAppTypePopup" /></td>
    <td><wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" /></td></tr>
<tr><td><wx:SearchRange ID="srScheduleDate" runat="server" Caption="Scheduled Between" Bind="Inspection.ScheduledDateTime" DataType="Date" /></td>
    <td><wx:EditBox ID="ebSupervisor" runat="server" Caption="Supervisor" Bind="Inspection.AssignedTo.Supervisor.EmployeeID" /></td></tr>
<tr><td><wx:CheckBox ID="cbUnscheduledOnly" runat="server" Caption="Unscheduled only" /></td>
    <td><wx:CheckBox ID="cbUnassignedOnly" runat="server" Caption="Unassigned only" /></td></tr>
</table>
</wx:GroupBox>
<wx:Grid ID="gProjInspections" runat="server" KeyColumn="APPROJINSPKEY" MultiSelect="true" SortColumn="SCHEDDTTM">
<wx:GridColumn ID="APPROJINSPKEY" runat="server" Header="Inspection #" Bind="Inspection.InspectionKey" Zoom="Welririx.CDR.Project.ProjInspectionViewerApplet" />
<wx:GridColumn ID="APNO" runat="server" Header="A/P #" Bind="Inspection.ProjectApplication.ApplicationNumber" Zoom="Welririx.CDR.Project.ProjApplicationViewerApplet" ZoomColumn="APPROJKEY" />
<wx:GridColumn ID="APTYPE" runat="server" Header="Application Type" Bind="Inspection.ProjectApplication.ApplicationType.ApplicationType" />
<wx:GridColumn ID="gcAppType" runat="server" Header="Application Type Description" Bind="Inspection.ProjectApplication.ApplicationType.Description" HideAlways="true" />
<wx:GridColumn ID="PROJAPPLICATIONSTATUS" runat="server" Header="Status" Bind="Inspection.ProjectApplication.ProjectApplicationStatus.Code" />
<wx:GridColumn ID="INSPTYPE" runat="server" Header="Inspection Type" Bind="Inspection.InspectionType.Code" />
<wx:GridColumn ID="gcApplicationType" runat="server" Header="Inspection Type Description" Bind="Inspection.InspectionType.Description" />
<wx:GridColumn ID="SCHEDDTTM" runat="server" Header="Scheduled On" Bind="Inspection.ScheduledDateTime" DataType="DateTime" />
<wx:GridColumn ID="ASSIGNEDTO" runat="server" Header="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
<wx:GridColumn ID="LOC" runat="server" Header="Location" Bind="Inspection.Location" />
<wx:GridColumn ID="ADDRKEY" runat="server" Header="Address" Bind="Inspection.ProjectApplication.Address.AddressKey" SourceMoniker="Welririx.Property.AddressColumnsApplet" SourceMode="Compact" />
<wx:GridColumn ID="APPROJKEY" runat="server" Header="" Bind="Inspection.ProjectApplication.ProjectApplicationKey" HideAlways="true" />
</wx:Grid>
</wx:SearchGridLayout>
<wx:NavigationBar ID="nbSearchProjAppl" runat="server">
<wx:Button ID="button1" runat="server" Text="Schedule Inspections" Method="OnScheduleInspection" />
</wx:NavigationBar>
<wx:MapDrawer ID="MapDrawer1" runat="server" Caption="Map" Method="OnScheduleInspectionFromMapDrawer" GridId="gProjInspections" DisplayColumns="APNO,INSPTYPE,LOC" Text="Schedule the picked inspections" />
<wx:MapDrawer ID="GisViewer" runat="server" Caption="GIS" Method="OnScheduleInspectionFromGIS" GridId="gProjInspections" DisplayColumns="APNO,INSPTYPE,LOC" Text="Schedule the inspections picked on the GIS" />
