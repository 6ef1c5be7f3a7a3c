<%@ Page Language="C#" %>
<%@ Register TagPrefix="dt" Namespace="DrameTec.Window" Assembly="DrameTec.Window" %>
<!DOCTYPE html>
<html>
<head>
    <title>No ID</title>
    <script>var errors = []; window.onerror = function (m) { errors.push(m); };</script>
</head>
<body>
    <form id="form1" runat="server">
        <dt:Window runat="server" EnableClientSideControl="true" StyleFolder="~/wdstyles/window/default">Nothing</dt:Window>
        <script>windowalert('Sent before the scripts', 'Early', null);</script>
    </form>
</body>
</html>
