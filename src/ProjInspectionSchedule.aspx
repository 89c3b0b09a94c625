<%@ Page Language="C#" Inherits="Welririx.CDR.Project.ProjInspectionSchedule" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Schedule Project Inspections</title></head>
<body>
<form id="form1" runat="server">
<p>Tick a box to give that field to every selected inspection.</p>
<wx:GroupBox ID="Groupbox1" runat="server" Caption="Call">
<table>
<tr><td><wx:CheckBox ID="cbCallDate" runat="server" /></td>
    <td><wx:EditBox ID="ebCallDateTime" runat="server" Caption="Called On" Bind="Inspection.CallDateTime" DataType="DateTime" /></td></tr>
</table>
</wx:GroupBox>
<wx:GroupBox ID="Groupbox2" runat="server" Caption="Schedule">
<table>
<tr><td><wx:CheckBox ID="cbScheduleDate" runat="server" /></td>
    <td><wx:EditBox ID="ebScheduledDateTime" runat="server" Caption="Scheduled On" Bind="Inspection.ScheduledDateTime" DataType="DateTime" /></td></tr>
<tr><td><wx:CheckBox ID="cbTimePref" runat="server" /></td>
    <td><wx:EditBox ID="ebTimePreference" runat="server" Caption="Time Preference" Bind="Inspection.TimePreference" /></td></tr>
<tr><td><wx:CheckBox ID="cbAssignedTo" runat="server" /></td>
    <td><wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" /></td></tr>
</table>
</wx:GroupBox>
<wx:GroupBox ID="Groupbox5" runat="server" Caption="Comments">
<table>
<tr><td><wx:CheckBox ID="cbComments" runat="server" /></td>
    <td><wx:HTMLComments ID="hcComments" runat="server" Caption="Comments" Bind="Inspection.Comments" /></td></tr>
</table>
</wx:GroupBox>
<wx:NavigationBar ID="nbProjInspSchedule" runat="server">
<wx:Button ID="btnSave" runat="server" Text="Save" Method="OnScheduleSave" />
<wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnScheduleCancel" />
</wx:NavigationBar>
</form>
</body>
</html>
