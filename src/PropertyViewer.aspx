<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- Stand-in for the platform: the Property viewer page of Welririx.Property. --%>
<html>
<head><title>Property</title></head>
<body>
<form id="form1" runat="server">
<h1>Property</h1>
<wx:GroupBox ID="gbRecord" runat="server" Caption="Property">
<table>
<tr><td><wx:EditBox ID="ebPropertyKey" runat="server" Caption="Property ID" Bind="Property.PropertyKey" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="Property.Description" ReadOnly="true" /></td></tr>
</table>
</wx:GroupBox>
<wx:NavigationBar ID="nbViewer" runat="server">
<wx:Button ID="btClose" runat="server" Text="Close" Method="OnCloseViewer" />
</wx:NavigationBar>
</form>
</body>
</html>
