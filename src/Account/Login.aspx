<%@ Page Language="C#" AutoEventWireup="true" Inherits="UI.tsbReports.Web.Account.Login" %>
<%-- Sign-in stand-in: the larger system's sign-in is not part of this module. --%>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>登入</title></head>
<body>
    <form id="form1" runat="server">
        使用者代號：<asp:TextBox ID="txtUserNo" runat="server" /><br />
        年度：<asp:TextBox ID="txtYear" runat="server" Text="113" /><br />
        <asp:Button ID="btnLogin" runat="server" Text="登入" OnClick="btnLogin_Click" />
    </form>
</body>
</html>
