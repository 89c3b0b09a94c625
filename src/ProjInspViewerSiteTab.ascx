<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<table>
<tr><td><wx:EditBox ID="ebAddress" runat="server" Caption="Address" Bind="Inspection.ProjectApplication.Address.CompactText" Method="OnAddressInfoViewer" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebParcel" runat="server" Caption="Parcel #" Bind="Inspection.ProjectApplication.Parcel.ParcelNumber" Method="OnParcelInfoViewer" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebPropertyID" runat="server" Caption="Property" Bind="Inspection.ProjectApplication.Property.Description" Method="OnPropertyInfoViewer" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebApplLocation" runat="server" Caption="Application Location" Bind="Inspection.ProjectApplication.Location" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebAsset" runat="server" Caption="Asset" Bind="Inspection.ProjectApplication.Asset.Description" Method="OnAssetInfoViewer" ReadOnly="true" /></td></tr>
</table>
