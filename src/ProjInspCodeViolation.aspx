<%@ Page Language="C#" Inherits="Welririx.CDR.ProjInspCodeViolation" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Code Violation</title></head>
<body>
<form id="form1" runat="server">
<wx:GroupBox ID="GroupBox5" runat="server" Caption="Code Violation">
<table>
<tr><td><wx:EditBox ID="ebCodeViolation" runat="server" Caption="Code Violation" Bind="InspectionCodeViolation.CodeViolation.Code" Required="true" /></td>
    <td><wx:EditBox ID="ebCodeViolDateTime" runat="server" Caption="Violation Date" Bind="InspectionCodeViolation.ViolationDateTime" DataType="DateTime" /></td></tr>
<tr><td><wx:EditBox ID="ebCodeViolStatus" runat="server" Caption="Status" Bind="InspectionCodeViolation.ViolationStatus.Code" /></td>
    <td><wx:EditBox ID="ebCodeViolStatusDateTime" runat="server" Caption="Status Date" Bind="InspectionCodeViolation.StatusDateTime" DataType="DateTime" /></td></tr>
<tr><td><wx:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="InspectionCodeViolation.Location" /></td></tr>
</table>
<wx:HTMLComments ID="HTMLComments2" runat="server" Caption="Comments" Bind="InspectionCodeViolation.Comments" />
</wx:GroupBox>
<wx:NavigationBar ID="NBBldgConditions" runat="server">
<wx:Button ID="btnSave" runat="server" Text="Save" Method="OnCodeSave" />
<wx:Button ID="btnClose" runat="server" Text="Close" Method="OnCloseCondition" />
</wx:NavigationBar>
</form>
</body>
</html>
