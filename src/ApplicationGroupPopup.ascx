<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:SearchGridLayout ID="RG" runat="server">
<wx:GroupBox ID="gbSearchCriteria" runat="server" Caption="Search Criteria">
<wx:EditBox ID="ebGroupName" runat="server" Caption="Group Name" Bind="ApplicationGroup.ApplicationGroupName" />
</wx:GroupBox>
<wx:Grid ID="gdSearch" runat="server" Family="CDR" KeyColumn="APGROUPKEY" SortColumn="APGROUPNAME" EmptyText="No application groups.">
<wx:GridColumn ID="APGROUPKEY" runat="server" Header="" Bind="ApplicationGroup.ApplicationGroupKey" HideAlways="true" />
<wx:GridColumn ID="APGROUPNAME" runat="server" Header="Group Name" Bind="ApplicationGroup.ApplicationGroupName" />
</wx:Grid>
</wx:SearchGridLayout>
