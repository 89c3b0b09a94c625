<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Update Code Violation Status</title></head>
<body>
<form id="form1" runat="server">
<wx:GroupBox ID="gbStatus" runat="server" Caption="New status of the selected violations">
<table>
<tr><td><wx:EditBox ID="ebStatus" runat="server" Caption="Status" Bind="ViolationStatus.Code" /></td>
    <td><wx:EditBox ID="ebStatusDate" runat="server" Caption="Status Date" DataType="DateTime" /></td></tr>
</table>
<wx:HTMLComments ID="hcComments" runat="server" Caption="Comment" />
</wx:GroupBox>
<wx:NavigationBar ID="nbUpdateStatus" runat="server">
<wx:Button ID="btOK" runat="server" Text="OK" Method="OnUpdateStatus" />
<wx:Button ID="btCancel" runat="server" Text="Cancel" Method="OnCancel" />
</wx:NavigationBar>
</form>
</body>
</html>
