<%@ Page Language="C#" %>
<%@ Register TagPrefix="dt" Namespace="DrameTec.Window" Assembly="DrameTec.Window" %>
<!DOCTYPE html>
<html>
<head>
    <title>No form</title>
    <script>var errors = []; window.onerror = function (m) { errors.push(m); };</script>
</head>
<body>
    <dt:Dialog ID="plainDlg" runat="server" Title="Plain dialog" VisibleOnLoad="true" StyleFolder="~/wdstyles/window/default">Dialog</dt:Dialog>
    <dt:Window ID="plainWin" runat="server" Title="Plain window" StyleFolder="~/wdstyles/window/default">Window</dt:Window>
</body>
</html>
