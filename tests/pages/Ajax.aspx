<%@ Page Language="C#" %>
<%@ Register TagPrefix="dt" Namespace="DrameTec.Window" Assembly="DrameTec.Window" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Ajax</title>
    <script>var errors = []; window.onerror = function (m) { errors.push(m); };</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:Button ID="refresh" runat="server" Text="Refresh" />
                <dt:Dialog ID="ajaxDlg" runat="server" Title="Ajax dialog" StyleFolder="~/wdstyles/window/default">Dialog</dt:Dialog>
                <dt:Window ID="ajaxWin" runat="server" Title="Ajax window" Left="50" Top="80" StyleFolder="~/wdstyles/window/default">
                    Refreshed at <%= DateTime.Now.Ticks %>
                </dt:Window>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
