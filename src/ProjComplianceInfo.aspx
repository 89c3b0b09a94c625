<%@ Page Language="C#" Inherits="Welririx.CDR.Project.ProjComplianceInfo" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Compliance Information</title></head>
<body>
<form id="form1" runat="server">
<wx:TextTemplate ID="ttComplianceInfo" runat="server" Text="The inspection has open code violations. Enter the status to give them." />
<table>
<tr><td><wx:EditBox ID="EBViolationStatus" runat="server" Caption="Violation Status" Bind="InspectionCodeViolation.ViolationStatus.Code" Required="true" /></td></tr>
<tr><td><wx:EditBox ID="EBStatusDateTime" runat="server" Caption="Status Date" Bind="InspectionCodeViolation.StatusDateTime" DataType="DateTime" /></td></tr>
</table>
<wx:NavigationBar ID="NBProjComplianceInfo" runat="server">
<wx:Button ID="btnOk" runat="server" Text="OK" Method="OnComplyOkay" />
<wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
</wx:NavigationBar>
</form>
</body>
</html>
