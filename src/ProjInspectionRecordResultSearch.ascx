<%@ Control Language="C#" Inherits="Welririx.CDR.Project.ProjInspectionRecordResultSearch" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<h1>Record Inspection Results</h1>
<wx:SearchGridLayout ID="RG" runat="server">
<wx:GroupBox ID="gbSearchCriteria" runat="server" Caption="Search Criteria">
<table>
<tr><td><wx:EditBox ID="ebApNumber" runat="server" Caption="A/P #" Bind="Inspection.ProjectApplication.ApplicationNumber" Method="ProjApplicationsPopup" /></td>
    <td><wx:EditBox ID="ebInspType" runat="server" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" /></td></tr>
<tr><td><wx:EditBox ID="ebInspector" runat="server" Caption="Inspector" Bind="Inspection.AssignedTo.EmployeeID" /></td>
    <td><wx:EditBox ID="ebGroupName" runat="server" Caption="Group Name" Bind="Inspection.ProjectApplication.ApplicationGroup.ApplicationGroupName" Method="OnGroupNamePopup" /></td></tr>
<tr><td colspan="2"><wx:SearchRange ID="srScheduleDate" runat="server" Caption="Scheduled Between" Bind="Inspection.ScheduledDateTime" DataType="Date" /></td></tr>
</table>
</wx:GroupBox>
<wx:Grid ID="gProjInspections" runat="server" KeyColumn="APPROJINSPKEY" MultiSelect="true" SortColumn="SCHEDDTTM">
<wx:GridColumn ID="APPROJINSPKEY" runat="server" Header="Inspection #" Bind="Inspection.InspectionKey" Zoom="Welririx.CDR.Project.ProjInspectionViewerApplet" />
<wx:GridColumn ID="APNO" runat="server" Header="A/P #" Bind="Inspection.ProjectApplication.ApplicationNumber" Zoom="Welririx.CDR.Project.ProjApplicationViewerApplet" ZoomColumn="APPROJKEY" />
<wx:GridColumn ID="APTYPE" runat="server" Header="Application Type" Bind="Inspection.ProjectApplication.ApplicationType.ApplicationType" />
<wx:GridColumn ID="INSPTYPE" runat="server" Header="Inspection Type" Bind="Inspection.InspectionType.Code" />
<wx:GridColumn ID="gcInspTypeNo" runat="server" Header="Type #" Bind="Inspection.InspectionTypeNumber" />
<wx:GridColumn ID="SCHEDDTTM" runat="server" Header="Scheduled On" Bind="Inspection.ScheduledDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcReviewDueDate" runat="server" Header="Called On" Bind="Inspection.CallDateTime" DataType="DateTime" />
<wx:GridColumn ID="LOC" runat="server" Header="Location" Bind="Inspection.Location" />
<wx:GridColumn ID="ASSIGNEDTO" runat="server" Header="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
<wx:GridColumn ID="APPROJKEY" runat="server" Header="" Bind="Inspection.ProjectApplication.ProjectApplicationKey" HideAlways="true" />
</wx:Grid>
</wx:SearchGridLayout>
<wx:NavigationBar ID="NavigationBar1" runat="server">
<wx:Button ID="button1" runat="server" Text="Record Results" Method="OnRecordResult" />
<wx:Button ID="button2" runat="server" Text="Refresh" Method="PerformSearch" />
<wx:Button ID="button3" runat="server" Visible="false" />
<wx:Button ID="button4" runat="server" Visible="false" />
<wx:Button ID="button5" runat="server" Visible="false" />
</wx:NavigationBar>
<wx:MapDrawer ID="MapDrawer1" runat="server" Caption="Map" Method="OnRecordResultFromGIS" GridId="gProjInspections" DisplayColumns="APNO,INSPTYPE,LOC" Text="Record results for the picked inspections" />
