<%@ Control Language="C#" Inherits="Welririx.CDR.Project.ProjInspectionNoAccessTab" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Label ID="lblNoAccess" runat="server" Text="You do not have access to view the information of this inspection." />
