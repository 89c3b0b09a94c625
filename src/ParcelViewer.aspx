<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- Stand-in for the platform: the Parcel viewer page of Welririx.Property. --%>
<html>
<head><title>Parcel</title></head>
<body>
<form id="form1" runat="server">
<h1>Parcel</h1>
<wx:GroupBox ID="gbRecord" runat="server" Caption="Parcel">
<table>
<tr><td><wx:EditBox ID="ebParcelNumber" runat="server" Caption="Parcel #" Bind="Parcel.ParcelNumber" ReadOnly="true" /></td></tr>
</table>
</wx:GroupBox>
<wx:NavigationBar ID="nbViewer" runat="server">
<wx:Button ID="btClose" runat="server" Text="Close" Method="OnCloseViewer" />
</wx:NavigationBar>
</form>
</body>
</html>
