<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="UI.tsbReports.Web.FrmtsbReport02.Default" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>補、捐(獎)助其他政府機關或團體私人經費報告表</title></head>
<body>
    <form id="form1" runat="server">
        <h3>補、捐(獎)助其他政府機關或團體私人經費報告表</h3>
        <asp:Panel ID="pnlSearch" runat="server">
            日期：<asp:TextBox ID="txtStartDate" runat="server" /><asp:Label ID="lblDate" runat="server" Text="～" /><asp:TextBox ID="txtEndDate" runat="server" />
            <asp:Label ID="lblSample" runat="server" Text="(例：113/01/01)" /><br />
            預算分攤單位：<asp:DropDownList ID="ddltsbBgtUnitNo" runat="server" />
            動支編號：<asp:TextBox ID="txttsbApplyWordNum" runat="server" /><br />
            承辦單位：<asp:DropDownList ID="ddltsbMarkUnitNo" runat="server" />
            承辦人：<asp:TextBox ID="txttsbMarkUserNo" runat="server" /><br />
            作業決行：<asp:DropDownList ID="ddltsbPassFlag" runat="server" /><br />
            款項：<asp:DropDownList ID="ddlMoneyType" runat="server" /><br />
            計畫編號：<asp:DropDownList ID="ddltsbPlanCode" runat="server" /><br />
            動支科目：<asp:DropDownList ID="ddltsbOutlayCode" runat="server" /><br />
            受款人：<asp:TextBox ID="txttsbPayeeName" runat="server" />
        </asp:Panel>
        <asp:Button ID="btnCover" runat="server" Text="封面" OnClick="btnCover_Click" />
        <asp:Button ID="btnExport" runat="server" Text="匯出" OnClick="btnExport_Click" />
        <asp:Button ID="btnShowGrid" runat="server" Text="顯示" OnClick="btnExport_Click" />
        <input type="hidden" id="hdfDownloadToken" runat="server" />
        <input type="hidden" id="hdfMenuID" runat="server" />
        <asp:GridView ID="GridView2" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="fidMemo" HeaderText="說明" />
                <asp:HyperLinkField DataTextField="fidFileName" DataNavigateUrlFields="FileUrl" HeaderText="附件" Target="_blank" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
