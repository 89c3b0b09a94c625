<%@ Control Language="C#" Inherits="Welririx.CDR.Project.NoProjInspCodeViolationGrid" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Label ID="Label1" runat="server" Text="The selected inspections have no open code violations." />
