<%@ Page Language="C#" Inherits="Welririx.CDR.Project.ProjInspectionDetailsPopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Inspection Detail Types</title></head>
<body>
<form id="form1" runat="server">
<wx:Grid ID="InspectionDetailTypeGrid" runat="server" KeyColumn="APPROJINSPDTLTYPEKEY" SelectMethod="OnRowSelected" EmptyText="No detail types.">
<wx:GridColumn ID="gridColumn1" runat="server" Header="" Bind="InspectionDetailType.InspectionDetailTypeKey" HideAlways="true" />
<wx:GridColumn ID="intName" runat="server" Header="Detail Type" Bind="InspectionDetailType.Description" />
<wx:GridColumn ID="gridColumn2" runat="server" Header="Add-on Condition" Bind="InspectionDetailType.AddOnConditionFormula.HandlerDisplayName" />
<wx:GridColumn ID="gridColumn3" runat="server" Header="Order" Bind="InspectionDetailType.DisplayOrder" DataType="Integer" />
<wx:GridColumn ID="gridColumn4" runat="server" Header="" Bind="InspectionDetailType.PagePath" HideAlways="true" />
<wx:GridColumn ID="gridColumn5" runat="server" Header="" Bind="InspectionDetailType.ClassName" HideAlways="true" />
<wx:GridColumn ID="gridColumn6" runat="server" Header="" Bind="InspectionDetailType.AccessItem" HideAlways="true" />
</wx:Grid>
<wx:NavigationBar ID="PageNavBar" runat="server" SelectMethod="OnGridSelected" CloseMethod="CloseModalView">
<wx:Button ID="button1" runat="server" Visible="false" />
<wx:Button ID="button2" runat="server" Visible="false" />
<wx:Button ID="button3" runat="server" Visible="false" />
</wx:NavigationBar>
</form>
</body>
</html>
