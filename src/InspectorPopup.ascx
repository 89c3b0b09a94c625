<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:SearchGridLayout ID="RG" runat="server">
<wx:GroupBox ID="gbSearchCriteria" runat="server" Caption="Search Criteria">
<wx:EditBox ID="ebEmployeeID" runat="server" Caption="Employee ID" Bind="Employee.EmployeeID" />
<wx:EditBox ID="ebName" runat="server" Caption="Name" Bind="Employee.Name" />
</wx:GroupBox>
<wx:Grid ID="gdSearch" runat="server" Family="Welririx.Core.Business" KeyColumn="EMPLOYEEID" SortColumn="NAME" EmptyText="No employees found.">
<wx:GridColumn ID="EMPLOYEEID" runat="server" Header="Employee ID" Bind="Employee.EmployeeID" />
<wx:GridColumn ID="NAME" runat="server" Header="Name" Bind="Employee.Name" />
</wx:Grid>
</wx:SearchGridLayout>
