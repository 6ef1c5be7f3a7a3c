<%@ Page Language="C#" %>
<%@ Register TagPrefix="dt" Namespace="DrameTec.Window" Assembly="DrameTec.Window" %>
<script runat="server">
    // Dialogs.aspx?debug=1 or ?debug=0 adds a dialog whose init throws, with DebugMode on or off.
    protected void Page_Load(object sender, EventArgs e)
    {
        failing.Visible = Request.QueryString["debug"] != null;
        failing.DebugMode = Request.QueryString["debug"] == "1";
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Dialogs</title>
    <script>var log = [], errors = []; window.onerror = function (m) { errors.push(m); };</script>
</head>
<body>
    <form id="form1" runat="server">
        <dt:Dialog ID="dlg1" runat="server" Title="Don't panic" VisibleOnLoad="true" Width="300" Height="150"
            Opacity="90" PageOpacity="40" zIndex="500" StyleFolder="~/wdstyles/window/default"
            OnClientInit="log.push('init');" OnClientPreOpen="log.push('preopen');" OnClientOpen="log.push('open');"
            OnClientPreClose="log.push('preclose'); if (window.keepOpen) return false;" OnClientClose="log.push('close');"
            OnClientDrag="log.push('drag');">
            <span id="dlg1Text">Hello</span>
        </dt:Dialog>
        <dt:Dialog ID="pinned" runat="server" Title="Pinned" IsDraggable="false" StyleFolder="~/wdstyles/window/default">
            Pinned
        </dt:Dialog>
        <%-- No StyleFolder: the dialog falls back to the default style without a script error. --%>
        <dt:Dialog ID="unstyled" runat="server" Title="Unstyled" />
        <dt:Dialog ID="failing" runat="server" OnClientInit="throw 'broken init';" StyleFolder="~/wdstyles/window/default" />
    </form>
</body>
</html>
