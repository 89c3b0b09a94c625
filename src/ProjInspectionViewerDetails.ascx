<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="gridInspectionDetails" runat="server" Bind="Inspection.InspectionDetails" KeyColumn="InspectionDetailKey" AllowDelete="true" AddMethod="OnAddInspectionDetail" EmptyText="No inspection details.">
<wx:GridColumn ID="gcDetailKey" runat="server" Header="" Bind="InspectionDetailKey" HideAlways="true" />
<wx:GridColumn ID="gcDetailType" runat="server" Header="Detail" Bind="InspectionDetailType.Description" Zoom="Welririx.CDR.Project.ProjInspectionDetailLogApplet" ZoomColumn="InspectionDetailKey" />
<wx:GridColumn ID="gcDetailValue" runat="server" Header="Value" Bind="DetailValue" />
<wx:GridColumn ID="gcDetailComments" runat="server" Header="Comments" Bind="Comments" />
</wx:Grid>
