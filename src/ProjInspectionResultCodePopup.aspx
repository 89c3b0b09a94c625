<%@ Page Language="C#" Inherits="Welririx.CDR.Project.ProjInspectionResultCodePopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Result Code Popup</title></head>
<body>
<form id="form1" runat="server">
<table>
<tr><td><wx:EditBox ID="ebResultCode" runat="server" Caption="Result Code" Bind="InspectionResult.Code" /></td>
    <td><wx:EditBox ID="ebCodeDesc" runat="server" Caption="Description" Bind="InspectionResult.Description" /></td>
    <td><wx:CheckBox ID="ckEffectiveOnly" runat="server" Caption="Effective codes only" Checked="true" /></td></tr>
</table>
<wx:Grid ID="gInspResult" runat="server" Bind="InspectionResults" KeyColumn="Code" SortColumn="Code" AllowDelete="true">
<wx:GridColumn ID="gcCode" runat="server" Header="Result Code" Bind="Code" />
<wx:GridColumn ID="gcDescription" runat="server" Header="Description" Bind="Description" />
<wx:GridColumn ID="gcEffectiveDate" runat="server" Header="Effective" Bind="EffectiveDate" DataType="Date" />
<wx:GridColumn ID="gcExpireDate" runat="server" Header="Expires" Bind="ExpireDate" DataType="Date" />
</wx:Grid>
<wx:NavigationBar ID="NBProjInspectionResultCodePopup" runat="server">
<wx:Button ID="btnSearch" runat="server" Text="Search" Method="OnInspectionResultSearch" />
<wx:Button ID="btnClear" runat="server" Text="Clear" Method="OnClearSearchCriteria" />
<wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnInspectionResultSelect" />
<wx:Button ID="btnClose" runat="server" Text="Close" Method="OnInspectionResultClose" />
</wx:NavigationBar>
</form>
</body>
</html>
