<%@ Page Language="C#" Inherits="Welririx.UI.Web.HomePage" %><form id="form1" runat="server"></form>
