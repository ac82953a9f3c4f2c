<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="UI.tsbReports.Web.FrmtsbReport07.Default" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>補助案件核定及執行數</title></head>
<body>
    <form id="form1" runat="server">
        <h3>補助案件核定及執行數</h3>
        <asp:Panel ID="pnlSearch" runat="server">
            月份：<asp:DropDownList ID="ddlStartMonth" runat="server" /><asp:Label ID="lblStartMonth" runat="server" Text="月" />
            <asp:Label ID="lblMonth" runat="server" Text="～" />
            <asp:DropDownList ID="ddlEndMonth" runat="server" /><asp:Label ID="lblEndMonth" runat="server" Text="月" /><br />
            受款人類別：<asp:DropDownList ID="ddltsbPayeeRoleType" runat="server" /><br />
            縣市：<asp:DropDownList ID="ddltsbCityName" runat="server" /><br />
            計畫編號：<asp:DropDownList ID="ddltsbPlanCode" runat="server" />
        </asp:Panel>
        <asp:Button ID="btnExport" runat="server" Text="匯出" OnClick="btnExport_Click" />
        <input type="hidden" id="hdfDownloadToken" runat="server" />
        <input type="hidden" id="hdfMenuID" runat="server" />
    </form>
</body>
</html>
