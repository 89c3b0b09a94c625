<%@ Page Language="C#" Inherits="Welririx.CDR.Project.ProjInspectionViewer" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Inspection Viewer</title></head>
<body>
<form id="form1" runat="server">
<h1>Inspection</h1>
<wx:GroupBox ID="gbHeader" runat="server" Caption="Inspection">
<table>
<tr><td><wx:Label ID="lblInspectionKey" runat="server" Caption="Inspection #" Bind="Inspection.InspectionKey" /></td>
    <td><wx:EditBox ID="ebApplicationNumber" runat="server" Caption="A/P #" Bind="Inspection.ProjectApplication.ApplicationNumber" Method="OnApplicationViewer" ReadOnly="true" /></td></tr>
<tr><td><wx:Label ID="lblInspectionType" runat="server" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" /></td>
    <td><wx:Label ID="lblApStatus" runat="server" Caption="Application Status" Bind="Inspection.ProjectApplication.ProjectApplicationStatus.Code" /></td></tr>
</table>
</wx:GroupBox>
<wx:NavigationBar ID="nbViewer" runat="server">
<wx:Button ID="btPrevious" runat="server" Text="Previous" Method="OnInfoPrevious" />
<wx:Button ID="btNext" runat="server" Text="Next" Method="OnInfoNext" />
<wx:Button ID="btEdit" runat="server" Text="Edit" Method="OnInfoEdit" />
<wx:Button ID="btUpdate" runat="server" Text="Save" Method="OnInfoUpdate" />
<wx:Button ID="btClose" runat="server" Text="Close" Method="CloseView" />
</wx:NavigationBar>
<wx:NavigationBar ID="btAction" runat="server" Caption="Actions">
<wx:Button ID="mcInspRecordResults" runat="server" Text="Record Results" Method="OnInspRecordResults" />
</wx:NavigationBar>
<wx:TabPane ID="tpApplInfo" runat="server"><wx:TabPage ID="tabPage1" runat="server" Text="Project Inspection" Method="Rule_swpInsp" ContentPath="~/ProjInspViewerInspectionTab.ascx" Moniker="Welririx.CDR.Project.ProjInspectionViewerApplet" /><wx:TabPage ID="tabPage2" runat="server" Text="Application Information" Method="Rule_swpInfo" Moniker="Welririx.CDR.Project.ProjInspectionViewerApplet" /><wx:TabPage ID="tabPage3" runat="server" Text="Site Property" Method="Rule_swpSite" Moniker="Welririx.CDR.Project.ProjInspectionViewerApplet" /><wx:TabPage ID="tabPage4" runat="server" Text="Results" Method="Rule_swpResults" Moniker="Welririx.CDR.Project.ProjInspectionViewerApplet" /><wx:TabPage ID="tabPage5" runat="server" Text="Code Violations" Method="Rule_swpCodeViol" Moniker="Welririx.CDR.Project.ProjInspectionViewerApplet" /><wx:TabPage ID="tpgInspectionDetailsPage" runat="server" Text="Inspection Details" Method="Rule_swpInspectionDetails" Moniker="Welririx.CDR.Project.ProjInspectionViewerApplet" /><wx:TabPage ID="tpgApplicationDetailsPage" runat="server" Text="Application Details" Method="Rule_swpApplicationDetails" Moniker="Welririx.CDR.Project.ProjInspectionViewerApplet" /><wx:TabPage ID="tabPage6" runat="server" Text="Attachments" Method="Rule_swpAttachments" Moniker="Welririx.CDR.Project.ProjInspectionViewerApplet" /><wx:TabPage ID="tabPage7" runat="server" Text="Log" Method="Rule_swpLog" Moniker="Welririx.CDR.Project.ProjInspectionViewerApplet" /><wx:TabPage ID="tabHistory" runat="server" Text="History" Method="Rule_swpHistory" Moniker="Welririx.CDR.Project.ProjInspectionViewerApplet" /><wx:TabPage ID="tabPageHidden" runat="server" Text="No Access" Method="Rule_swpPermission" ContentPath="~/ProjInspectionNoAccessTab.ascx" Moniker="Welririx.CDR.Project.ProjInspectionViewerApplet" /></wx:TabPane>
</form>
</body>
</html>
