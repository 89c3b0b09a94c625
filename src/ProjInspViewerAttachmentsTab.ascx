<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:AttachmentsCtl ID="AttachmentsCtl1" runat="server">
<wx:Grid ID="gAttachments" runat="server" Bind="Inspection.InspectionAttachments" KeyColumn="AttachmentKey" SortColumn="AttachedDateTime" EmptyText="No attachments.">
<wx:GridColumn ID="gcFileName" runat="server" Header="File" Bind="FileName" />
<wx:GridColumn ID="gcAttachDescription" runat="server" Header="Description" Bind="Description" />
<wx:GridColumn ID="gcAttachedOn" runat="server" Header="Attached On" Bind="AttachedDateTime" DataType="DateTime" />
<wx:GridColumn ID="gcAttachedBy" runat="server" Header="Attached By" Bind="AttachedBy.EmployeeID" />
</wx:Grid>
</wx:AttachmentsCtl>
