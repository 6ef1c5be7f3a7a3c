// winalert(message, title, type), called by the page's windowalert(): a modal, centred alert built
// on Dialog in the style that the Window names in __windowAlertsSRF and __windowAlertsDS. A type
// is set as a class name on the message, so a style can mark kinds of alert.
function winalert(message, title, type) {
    var wm = oWindowManager, id = "winalert" + (winalert.count = (winalert.count || 0) + 1);
    var container = wm.el("div", "", document.body), content = wm.el("div", "wdAlert", container);
    container.id = id + "_container";
    content.id = id + "_content";
    var text = wm.el("div", "wdAlertMessage" + (type != null ? " " + type : ""), content);
    text.appendChild(document.createTextNode(message));
    var ok = wm.el("input", "wdAlertButton", wm.el("div", "wdAlertButtons", content));
    ok.type = "button";
    ok.value = "OK";
    var noop = function () { };
    var dialog = new Dialog(id, __windowAlertsSRF, __windowAlertsDS, container.id, content.id, title != null ? title : "", "", "SCREEN_CENTER",
        noop, noop, noop, noop, noop, function () { document.body.removeChild(container); },
        0, 0, 0, 0, 100, 25, wm.zTop + 2, true, true, true, false);
    ok.onclick = function () { dialog.Close(); };
    ok.focus();
    return dialog;
}
