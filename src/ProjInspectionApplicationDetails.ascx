<%@ Control Language="C#" Inherits="Welririx.CDR.Project.ProjInspApplicationDetails" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="gridApplicationDetails" runat="server" Bind="Inspection.ProjectApplication.Details" KeyColumn="ApplicationDetailKey" AllowDelete="true" AddMethod="OnAddApplicationDetail" EmptyText="No application details.">
<wx:GridColumn ID="gcKey" runat="server" Header="" Bind="ApplicationDetailKey" HideAlways="true" />
<wx:GridColumn ID="gridColumn1" runat="server" Header="Detail" Bind="ApplicationDetailType.Description" />
<wx:GridColumn ID="gcApplDetailValue" runat="server" Header="Value" Bind="DetailValue" />
<wx:GridColumn ID="gcApplDetailComments" runat="server" Header="Comments" Bind="Comments" />
</wx:Grid>
<wx:Button ID="btnEditApplicationDetails" runat="server" Text="Edit Application Details" Method="OnEditApplicationDetail" />
