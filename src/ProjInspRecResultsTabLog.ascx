<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="gInspLog" runat="server" Bind="Inspection.Log" KeyColumn="LogKey" SortColumn="LogDateTime" EmptyText="No log entries.">
<wx:GridColumn ID="gcLogDate" runat="server" Header="Date" Bind="LogDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcLogBy" runat="server" Header="By" Bind="ChangedBy.EmployeeID" />
<wx:GridColumn ID="gcLogText" runat="server" Header="Change" Bind="Description" />
</wx:Grid>
