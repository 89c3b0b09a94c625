<%@ Page Language="C#" Inherits="Welririx.CDR.Project.ProjInspectionRecordResult" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Record Inspection Result</title></head>
<body>
<form id="form1" runat="server">
<wx:GroupBox ID="GroupBox1" runat="server" Caption="Inspection">
<table>
<tr><td><wx:EditBox ID="ebInspectionNo" runat="server" Caption="Inspection #" Bind="Inspection.InspectionKey" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebApplicationNumber" runat="server" Caption="A/P #" Bind="Inspection.ProjectApplication.ApplicationNumber" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebInspectionType" runat="server" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebReviewNo" runat="server" Caption="Type #" Bind="Inspection.InspectionTypeNumber" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="Inspection.Location" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebScheduledOn" runat="server" Caption="Scheduled On" Bind="Inspection.ScheduledDateTime" DataType="DateTime" ReadOnly="true" /></td></tr>
</table>
<wx:Button ID="btPrevious" runat="server" Text="Previous" Method="OnInfoPrevious" />
<wx:Button ID="btNext" runat="server" Text="Next" Method="OnInfoNext" />
<wx:Button ID="button1" runat="server" Text="Application" Method="OnProjectViewer" />
</wx:GroupBox>
<wx:TabPane ID="tpResultInfo" runat="server"><wx:TabPage ID="tpgResults" runat="server" Text="Results" Method="Rule_swpResults" Moniker="Welririx.CDR.Project.ProjInspectionRecordResultApplet" /><wx:TabPage ID="tpgCodeViolations" runat="server" Text="Code Violations" Method="Rule_swpCodeViolations" Moniker="Welririx.CDR.Project.ProjInspectionRecordResultApplet" /><wx:TabPage ID="tpgConditions" runat="server" Text="Conditions" Method="Rule_swpConditions" Moniker="Welririx.CDR.Project.ProjInspectionRecordResultApplet" /><wx:TabPage ID="tpgProblems" runat="server" Text="Comments" Method="Rule_swpComments" Moniker="Welririx.CDR.Project.ProjInspectionRecordResultApplet" /><wx:TabPage ID="tpgInspectionDetailsPage" runat="server" Text="Inspection Details" Method="Rule_swpInspectionDetails" Moniker="Welririx.CDR.Project.ProjInspectionRecordResultApplet" /><wx:TabPage ID="tpgApplDetailsPage" runat="server" Text="Application Details" Method="Rule_swpApplicationDetails" Moniker="Welririx.CDR.Project.ProjInspectionRecordResultApplet" /><wx:TabPage ID="tpgAttachments" runat="server" Text="Attachments" Method="Rule_swpAttachments" Moniker="Welririx.CDR.Project.ProjInspectionRecordResultApplet" /><wx:TabPage ID="tpgLog" runat="server" Text="Log" Method="Rule_swpLog" Moniker="Welririx.CDR.Project.ProjInspectionRecordResultApplet" /></wx:TabPane>
<wx:NavigationBar ID="nbProjInspectionRecordResult" runat="server">
<wx:Button ID="btnAssignInspection" runat="server" Text="Save" Method="OnRecordResultSave" />
<wx:Button ID="btnSaveClose" runat="server" Text="Save &amp; Close" Method="OnClickRecordCodeViolationSaveAndClose" />
<wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnRecordResultCancel" />
<wx:Button ID="button2" runat="server" Text="Close" Method="OnClose" />
</wx:NavigationBar>
</form>
</body>
</html>
