<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<table>
<tr><td><wx:EditBox ID="ebStreetNo" runat="server" Caption="Street #" Bind="Inspection.ProjectApplication.Address.StreetNumber" /></td>
    <td><wx:EditBox ID="ebStreetName" runat="server" Caption="Street" Bind="Inspection.ProjectApplication.Address.StreetName" /></td>
    <td><wx:EditBox ID="ebCity" runat="server" Caption="City" Bind="Inspection.ProjectApplication.Address.City" /></td></tr>
</table>
