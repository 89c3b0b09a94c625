<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Application Status</title></head>
<body>
<form id="form1" runat="server">
<wx:Label ID="lblMessage" runat="server" />
<wx:GroupBox ID="gbApplication" runat="server" Caption="Application">
<table>
<tr><td><wx:EditBox ID="ebApplicationNumber" runat="server" Caption="Application #" Bind="ProjectApplication.ApplicationNumber" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebApplicationType" runat="server" Caption="Type" Bind="ProjectApplication.ApplicationType.ApplicationType" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebStatus" runat="server" Caption="Status" Bind="ProjectApplication.ProjectApplicationStatus.Code" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebStatusDescription" runat="server" Caption="Status Description" Bind="ProjectApplication.ProjectApplicationStatus.Description" ReadOnly="true" /></td></tr>
</table>
</wx:GroupBox>
<wx:NavigationBar ID="nbStatus" runat="server">
<wx:Button ID="btViewRecord" runat="server" Text="View" Method="OnViewRecord" />
<wx:Button ID="btClose" runat="server" Text="Close" Method="OnClose" />
</wx:NavigationBar>
</form>
</body>
</html>
