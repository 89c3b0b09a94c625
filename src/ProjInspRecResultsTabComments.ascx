<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:HTMLComments ID="hcInspComments" runat="server" Caption="Comments" Bind="Inspection.Comments" />
