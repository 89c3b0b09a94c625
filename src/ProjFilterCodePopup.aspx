<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Result Codes</title></head>
<body>
<form id="form1" runat="server">
<wx:GroupBox ID="gbSearchCriteria" runat="server" Caption="Search Criteria">
<wx:EditBox ID="ebCode" runat="server" Caption="Code starts with" />
<wx:Button ID="btSearch" runat="server" Text="Search" Method="OnSearch" />
</wx:GroupBox>
<wx:Grid ID="gFilterCodes" runat="server" KeyColumn="CODE" EmptyText="No result codes for this inspection type.">
<wx:GridColumn ID="CODE" runat="server" Header="Code" />
<wx:GridColumn ID="DESCRIPTION" runat="server" Header="Description" />
</wx:Grid>
<wx:NavigationBar ID="nbFilterCodes" runat="server" SelectMethod="OnSelect" CloseMethod="OnCancel" CloseText="Cancel" />
</form>
</body>
</html>
