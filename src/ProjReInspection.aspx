<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Schedule Re-Inspection</title></head>
<body>
<form id="form1" runat="server">
<wx:GroupBox ID="gbReInspection" runat="server" Caption="Re-Inspection">
<table>
<tr><td><wx:EditBox ID="ebScheduledDateTime" runat="server" Caption="Scheduled On" Bind="ReInspection.ScheduledDateTime" DataType="DateTime" /></td>
    <td><wx:EditBox ID="ebTimePreference" runat="server" Caption="Time Preference" Bind="ReInspection.TimePreference" /></td></tr>
<tr><td><wx:EditBox ID="EBAssignedTo" runat="server" Caption="Assigned To" Bind="ReInspection.AssignedTo.EmployeeID" /></td></tr>
</table>
<wx:HTMLComments ID="hcComments" runat="server" Caption="Comments" Bind="ReInspection.Comments" />
</wx:GroupBox>
<wx:NavigationBar ID="nbReInspection" runat="server">
<wx:Button ID="btnOk" runat="server" Text="OK" Method="OnReInspectionOkay" />
<wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
</wx:NavigationBar>
</form>
</body>
</html>
