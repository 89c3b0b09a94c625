<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- Stand-in for the platform: the Asset viewer page of Welririx.AssetManagement. --%>
<html>
<head><title>Asset</title></head>
<body>
<form id="form1" runat="server">
<h1>Asset</h1>
<wx:GroupBox ID="gbRecord" runat="server" Caption="Asset">
<table>
<tr><td><wx:EditBox ID="ebAssetKey" runat="server" Caption="Asset ID" Bind="Asset.AssetKey" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="Asset.Description" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebRange" runat="server" Caption="Segment" ReadOnly="true" /></td></tr>
</table>
</wx:GroupBox>
<wx:NavigationBar ID="nbViewer" runat="server">
<wx:Button ID="btClose" runat="server" Text="Close" Method="OnCloseViewer" />
</wx:NavigationBar>
</form>
</body>
</html>
