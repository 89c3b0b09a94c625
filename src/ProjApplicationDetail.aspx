<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Application Details</title></head>
<body>
<form id="form1" runat="server">
<h1>Application <wx:Label ID="lblApplicationNumber" runat="server" Bind="ProjectApplication.ApplicationNumber" /></h1>
<wx:Grid ID="gridDetails" runat="server" Bind="ProjectApplication.Details" KeyColumn="ApplicationDetailKey" SelectMethod="OnDetailSelected" EmptyText="The application has no details.">
<wx:GridColumn ID="gcType" runat="server" Header="Detail" Bind="ApplicationDetailType.Description" />
<wx:GridColumn ID="gcValue" runat="server" Header="Value" Bind="DetailValue" />
<wx:GridColumn ID="gcComments" runat="server" Header="Comments" Bind="Comments" />
</wx:Grid>
<wx:GroupBox ID="gbDetail" runat="server" Caption="Selected detail">
<table>
<tr><td><wx:Label ID="lblDetailType" runat="server" Caption="Detail" Bind="Detail.ApplicationDetailType.Description" /></td></tr>
<tr><td><wx:EditBox ID="ebDetailValue" runat="server" Caption="Value" Bind="Detail.DetailValue" /></td></tr>
</table>
<wx:HTMLComments ID="hcDetailComments" runat="server" Caption="Comments" Bind="Detail.Comments" />
</wx:GroupBox>
<wx:NavigationBar ID="nbDetails" runat="server">
<wx:Button ID="btSaveDetail" runat="server" Text="Save Detail" Method="OnSaveDetail" />
<wx:Button ID="btClose" runat="server" Text="Close" Method="OnClose" />
</wx:NavigationBar>
</form>
</body>
</html>
