<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="UI.tsbReports.Web.FrmtsbReport09.Default" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>受款人核撥金額明細</title></head>
<body>
    <form id="form1" runat="server">
        <h3>受款人核撥金額明細</h3>
        <asp:Panel ID="pnlSearch" runat="server">
            截止日期：<asp:TextBox ID="txtDateE" runat="server" />
        </asp:Panel>
        <asp:Button ID="btnExport" runat="server" Text="匯出" OnClick="btnExport_Click" />
        <input type="hidden" id="hdfDownloadToken" runat="server" />
        <input type="hidden" id="hdfMenuID" runat="server" />
    </form>
</body>
</html>
