<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="gTabCodeViols" runat="server" Bind="Inspection.InspectionCodeViolations" KeyColumn="InspectionCodeViolationKey" EmptyText="No code violations.">
<wx:GridColumn ID="gcViolKey" runat="server" Header="Violation #" Bind="InspectionCodeViolationKey" />
<wx:GridColumn ID="gcViolCode" runat="server" Header="Code" Bind="CodeViolation.Code" />
<wx:GridColumn ID="gcViolDescription" runat="server" Header="Description" Bind="CodeViolation.Description" />
<wx:GridColumn ID="gcViolDate" runat="server" Header="Violation Date" Bind="ViolationDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcViolStatus" runat="server" Header="Status" Bind="ViolationStatus.Code" />
<wx:GridColumn ID="gcViolStatusDate" runat="server" Header="Status Date" Bind="StatusDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcViolLocation" runat="server" Header="Location" Bind="Location" />
</wx:Grid>
