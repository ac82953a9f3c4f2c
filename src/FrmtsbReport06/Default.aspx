<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="UI.tsbReports.Web.FrmtsbReport06.Default" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>補助經費季報表(依工作計畫項目)</title></head>
<body>
    <form id="form1" runat="server">
        <h3>補助經費季報表(依工作計畫項目)</h3>
        <asp:Panel ID="pnlSearch" runat="server">
            季別：<asp:DropDownList ID="ddlSeasonType" runat="server" />
        </asp:Panel>
        <asp:Button ID="btnExport" runat="server" Text="匯出" OnClick="btnExport_Click" />
        <input type="hidden" id="hdfDownloadToken" runat="server" />
        <input type="hidden" id="hdfMenuID" runat="server" />
    </form>
</body>
</html>
