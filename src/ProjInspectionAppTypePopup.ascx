<%@ Control Language="C#" Inherits="Welririx.CDR.Project.ProjInspectionAppTypePopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:SearchGridLayout ID="SearchGridLayout1" runat="server">
<wx:GroupBox ID="GroupBox1" runat="server" Caption="Search Criteria">
<table>
<tr><td><wx:EditBox ID="Editbox1" runat="server" Caption="Inspection Type" Bind="InspectionType.Code" /></td>
    <td><wx:EditBox ID="Editbox2" runat="server" Caption="Description" Bind="InspectionType.Description" /></td></tr>
</table>
</wx:GroupBox>
<wx:Grid ID="gdSearch" runat="server" KeyColumn="APPROJINSPTYPEKEY" SortColumn="gridColumn1">
<wx:GridColumn ID="APPROJINSPTYPEKEY" runat="server" Header="" Bind="InspectionType.InspectionTypeKey" HideAlways="true" />
<wx:GridColumn ID="gridColumn1" runat="server" Header="Inspection Type" Bind="InspectionType.Code" />
<wx:GridColumn ID="DESCRIPTION" runat="server" Header="Description" Bind="InspectionType.Description" />
<wx:GridColumn ID="APTYPE" runat="server" Header="Application Type" Bind="InspectionType.ApplicationType.ApplicationType" />
</wx:Grid>
</wx:SearchGridLayout>
