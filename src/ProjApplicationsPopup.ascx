<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:SearchGridLayout ID="RG" runat="server">
<wx:GroupBox ID="gbSearchCriteria" runat="server" Caption="Search Criteria">
<table>
<tr><td><wx:EditBox ID="ebApplicationNumber" runat="server" Caption="A/P #" Bind="ProjectApplication.ApplicationNumber" /></td>
    <td><wx:EditBox ID="ebApplicationType" runat="server" Caption="Application Type" Bind="ProjectApplication.ApplicationType.ApplicationType" /></td></tr>
<tr><td><wx:EditBox ID="ebStatus" runat="server" Caption="Status" Bind="ProjectApplication.ProjectApplicationStatus.Code" /></td>
    <td><wx:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="ProjectApplication.Description" /></td></tr>
<tr><td><wx:EditBox ID="ebStreetName" runat="server" Caption="Street" Bind="ProjectApplication.Address.StreetName" /></td></tr>
</table>
</wx:GroupBox>
<wx:Grid ID="gdSearch" runat="server" KeyColumn="APNO" SortColumn="APNO" EmptyText="No applications found.">
<wx:GridColumn ID="APNO" runat="server" Header="A/P #" Bind="ProjectApplication.ApplicationNumber" />
<wx:GridColumn ID="APTYPE" runat="server" Header="Application Type" Bind="ProjectApplication.ApplicationType.ApplicationType" />
<wx:GridColumn ID="PROJAPPLICATIONSTATUS" runat="server" Header="Status" Bind="ProjectApplication.ProjectApplicationStatus.Code" />
<wx:GridColumn ID="DESCRIPTION" runat="server" Header="Description" Bind="ProjectApplication.Description" />
<wx:GridColumn ID="ADDRKEY" runat="server" Header="Address" Bind="ProjectApplication.Address" SourceMoniker="Welririx.Property.AddressColumnsApplet" SourceMode="Compact" />
<wx:GridColumn ID="APPROJKEY" runat="server" Header="" Bind="ProjectApplication.ProjectApplicationKey" HideAlways="true" />
</wx:Grid>
</wx:SearchGridLayout>
