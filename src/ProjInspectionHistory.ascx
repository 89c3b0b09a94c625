<%@ Control Language="C#" Inherits="ProjectApplicationInspectionApplet.ProjInspectionHistory" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="historyGrid" runat="server" Bind="Inspection.ProjectApplication.Inspections" KeyColumn="InspectionKey" MultiSelect="true" SortColumn="ScheduledDateTime" EmptyText="No inspections.">
<wx:GridColumn ID="gcKey" runat="server" Header="Inspection #" Bind="InspectionKey" />
<wx:GridColumn ID="gcType" runat="server" Header="Type" Bind="InspectionType.Code" />
<wx:GridColumn ID="gcTypeNo" runat="server" Header="Type #" Bind="InspectionTypeNumber" />
<wx:GridColumn ID="gcPartial" runat="server" Header="Partial" Bind="IsPartial" />
<wx:GridColumn ID="gcResult" runat="server" Header="Result" Bind="InspectionResult.Code" />
<wx:GridColumn ID="gcResultDate" runat="server" Header="Result Date" Bind="ResultDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcResultBy" runat="server" Header="Recorded By" Bind="ResultBy.EmployeeID" />
<wx:GridColumn ID="gdAssignedTo" runat="server" Header="Assigned To" Bind="AssignedTo.EmployeeID" />
<wx:GridColumn ID="gcCallDateTime" runat="server" Header="Called On" Bind="CallDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcCallBy" runat="server" Header="Called By" Bind="CallBy.EmployeeID" />
<wx:GridColumn ID="gcScheduleDate" runat="server" Header="Scheduled On" Bind="ScheduledDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcScheduledBy" runat="server" Header="Scheduled By" Bind="ScheduledBy.EmployeeID" />
<wx:GridColumn ID="gcTimePreference" runat="server" Header="Time Preference" Bind="TimePreference" />
<wx:GridColumn ID="gcInspectedBy" runat="server" Header="Inspected By" Bind="InspectedBy.EmployeeID" />
<wx:GridColumn ID="gcStartDateTime" runat="server" Header="Started" Bind="StartDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcCompletedDateTime" runat="server" Header="Completed" Bind="CompletedDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcLocation" runat="server" Header="Location" Bind="Location" />
<wx:GridColumn ID="gcComments" runat="server" Header="Comments" Bind="Comments" />
</wx:Grid>
<wx:Label ID="recordResultsLink" runat="server"><wx:Button ID="btnHistoryRecordResults" runat="server" Text="Record Results" Method="OnRecordResult" /></wx:Label>
