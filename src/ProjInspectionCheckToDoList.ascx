<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:EditBox ID="ebInspector" runat="server" Caption="Inspector" Method="InspectorPopupSearch" />
<wx:Button ID="btnReload" runat="server" Text="Reload" Method="ReloadInspection" />
