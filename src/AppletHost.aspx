<%@ Page Language="C#" Inherits="Welririx.UI.Web.AppletHostPage" %><html><head><title>Welririx</title></head><body><form id="form1" runat="server"></form></body></html>
