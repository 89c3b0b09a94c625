<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- Stand-in for the platform: the Address viewer page of Welririx.Property. --%>
<html>
<head><title>Address</title></head>
<body>
<form id="form1" runat="server">
<h1>Address</h1>
<wx:GroupBox ID="gbRecord" runat="server" Caption="Address">
<table>
<tr><td><wx:EditBox ID="ebStreetNumber" runat="server" Caption="Street #" Bind="Address.StreetNumber" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebStreetName" runat="server" Caption="Street" Bind="Address.StreetName" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebCity" runat="server" Caption="City" Bind="Address.City" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebParcelNumber" runat="server" Caption="Parcel #" Bind="Address.Parcel.ParcelNumber" ReadOnly="true" /></td></tr>
</table>
</wx:GroupBox>
<wx:NavigationBar ID="nbViewer" runat="server">
<wx:Button ID="btClose" runat="server" Text="Close" Method="OnCloseViewer" />
</wx:NavigationBar>
</form>
</body>
</html>
