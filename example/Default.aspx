<%@ Page Language="C#" %>
<%@ Register TagPrefix="dt" Namespace="DrameTec.Window" Assembly="DrameTec.Window" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>DrameTec.Window example</title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="openDialog" value="Open dialog" onclick="dlg1.Open();" />
        <input type="button" id="showAlert" value="Show alert" onclick="windowalert('The file was saved.', 'Saved', 'info');" />
        <asp:Button ID="postBack" runat="server" Text="Post back" />

        <dt:Dialog ID="dlg1" runat="server" Title="Don't leave yet" Width="300" Height="120"
            StyleFolder="~/wdstyles/window/default">
            <p>This dialog opens from the button and closes with its close button.</p>
        </dt:Dialog>

        <dt:Window ID="win1" runat="server" Title="A window" Status="Ready" Left="40" Top="80"
            Width="360" Height="220" MinWidth="200" MinHeight="120" ShowMaximizeButton="true"
            EnableClientSideControl="true" StyleFolder="~/wdstyles/window/default">
            <p>Drag me by the title bar, resize me from the corner, then post the page back.</p>
        </dt:Window>
    </form>
</body>
</html>
