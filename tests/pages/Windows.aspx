<%@ Page Language="C#" %>
<%@ Register TagPrefix="dt" Namespace="DrameTec.Window" Assembly="DrameTec.Window" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Windows</title>
    <script>var log = [], errors = []; window.onerror = function (m) { errors.push(m); };</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="submit" runat="server" Text="Submit" />
        <div id="anchor" style="position:absolute;left:100px;top:60px;width:10px;height:10px;"></div>
        <dt:Window ID="win1" runat="server" RelativeElementID="anchor" Left="20" Top="30" Width="300" Height="200"
            MinWidth="200" MinHeight="150" Title="First" Status="Ready" ShowMaximizeButton="true" Overflow="AUTO"
            StyleFolder="~/wdstyles/window/default" OnClientDrag="log.push('drag');" OnClientResize="log.push('resize');"
            OnClientPreOpen="log.push('preopen');" OnClientOpen="log.push('open');"
            OnClientPreClose="log.push('preclose');" OnClientClose="log.push('close');">
            <p id="firstText">First content</p>
        </dt:Window>
        <dt:Window ID="win2" runat="server" Left="500" Top="320" Width="250" Height="150" Title="Second"
            Url="Inner.htm" Overflow="SCROLL" StyleFolder="~/wdstyles/window/default" />
    </form>
</body>
</html>
