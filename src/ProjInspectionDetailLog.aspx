<%@ Page Language="C#" Inherits="Welririx.CDR.Project.ProjInspectionDetailLog" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Inspection Detail Log</title></head>
<body>
<form id="form1" runat="server">
<h1>Inspection Detail Log</h1>
<wx:GroupBox ID="GroupBox1" runat="server" Caption="Detail">
<wx:EditBox ID="ebDescription" runat="server" Caption="Detail" Bind="Detail.InspectionDetailType.Description" ReadOnly="true" />
</wx:GroupBox>
<wx:Grid ID="gDetailsLog" runat="server" Bind="DetailLog" KeyColumn="LogKey" SortColumn="LogDateTime">
<wx:GridColumn ID="gridColumn1" runat="server" Header="Changed On" Bind="LogDateTime" DataType="DateTime" />
<wx:GridColumn ID="gridColumn2" runat="server" Header="Changed By" Bind="ChangedBy.EmployeeID" />
<wx:GridColumn ID="gridColumn3" runat="server" Header="Change" Bind="Description" />
</wx:Grid>
<wx:NavigationBar ID="nbDetail" runat="server">
<wx:Button ID="button1" runat="server" Text="Close" Method="CloseView" />
</wx:NavigationBar>
</form>
</body>
</html>
