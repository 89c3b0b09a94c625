<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:AppletContainer ID="acCodeViols" runat="server" Moniker="Welririx.CDR.Project.ProjInspCodeViolationGridApplet" />
