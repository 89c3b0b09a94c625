<%@ Control Language="C#" Inherits="Welririx.CDR.Project.ProjInspectionCodeViolationGrid" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="gInspCodeViols" runat="server" Bind="InspectionCodeViolationCollection" KeyColumn="InspectionCodeViolationKey" MultiSelect="true">
<wx:GridColumn ID="InspectionCodeViolationKey" runat="server" Header="Violation #" Bind="InspectionCodeViolationKey" />
<wx:GridColumn ID="gcInspectionKey" runat="server" Header="Inspection #" Bind="InspectionKey" />
<wx:GridColumn ID="gcCode" runat="server" Header="Code" Bind="CodeViolation.Code" />
<wx:GridColumn ID="gcDescription" runat="server" Header="Description" Bind="CodeViolation.Description" />
<wx:GridColumn ID="gcViolDate" runat="server" Header="Violation Date" Bind="ViolationDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcStatus" runat="server" Header="Status" Bind="ViolationStatus.Code" />
<wx:GridColumn ID="gcStatusDate" runat="server" Header="Status Date" Bind="StatusDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcLocation" runat="server" Header="Location" Bind="Location" />
</wx:Grid>
<wx:Button ID="btnUpdateStatus" runat="server" Text="Update Status" Method="OnClickUpdateStatus" />
