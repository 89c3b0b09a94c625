<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Application Detail Types</title></head>
<body>
<form id="form1" runat="server">
<wx:Grid ID="ApplicationDetailTypeGrid" runat="server" KeyColumn="APDTLTYPEKEY" SelectMethod="OnRowSelected" EmptyText="No detail types.">
<wx:GridColumn ID="gcKey" runat="server" Header="" Bind="ApplicationDetailType.ApplicationDetailTypeKey" HideAlways="true" />
<wx:GridColumn ID="gcDescription" runat="server" Header="Detail Type" Bind="ApplicationDetailType.Description" />
<wx:GridColumn ID="gcApplicationType" runat="server" Header="Application Type" Bind="ApplicationDetailType.ApplicationType.ApplicationType" />
<wx:GridColumn ID="gcOrder" runat="server" Header="Order" Bind="ApplicationDetailType.DisplayOrder" DataType="Integer" />
<wx:GridColumn ID="gcClassName" runat="server" Header="" Bind="ApplicationDetailType.ClassName" HideAlways="true" />
</wx:Grid>
<wx:NavigationBar ID="PageNavBar" runat="server" SelectMethod="OnGridSelected" CloseMethod="OnCancel" CloseText="Cancel" />
</form>
</body>
</html>
