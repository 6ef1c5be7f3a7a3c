// The browser side of the Dialog control, built by the init script that Dialog.initScript writes.
// Width or height 0 fits the content; Position SCREEN_CENTER centres it in the visible page.
function Dialog(id, styleRootFolder, style, containerId, contentId, title, iconPath, position, onInit, onPreOpen, onOpen, onDrag, onPreClose, onClose, left, top, width, height, opacity, pageOpacity, zIndex, visibleOnLoad, isModal, isDraggable, showCloseButton) {
    var wm = oWindowManager;
    wm.keep(this, id, opacity, pageOpacity, isModal, onPreOpen, onOpen, onPreClose, onClose);
    this.position = position;
    this.left = left;
    this.top = top;

    wm.frame(this, document.getElementById(containerId), style, title, iconPath, showCloseButton);
    var content = document.getElementById(contentId);
    this.body.appendChild(content);
    content.style.display = "";
    if (width) this.frame.style.width = width + "px";
    if (height) this.frame.style.height = height + "px";
    wm.front(this, zIndex);
    if (isDraggable) wm.drag(this, onDrag);

    onInit.call(this);
    if (visibleOnLoad) this.Open();
}

Dialog.prototype.place = function () {
    var f = this.frame, x = this.left, y = this.top;
    if (this.position == "SCREEN_CENTER") {
        var page = document.documentElement;
        x = Math.max(0, window.pageXOffset + (page.clientWidth - f.offsetWidth) / 2);
        y = Math.max(0, window.pageYOffset + (page.clientHeight - f.offsetHeight) / 2);
    }
    f.style.left = Math.round(x) + "px";
    f.style.top = Math.round(y) + "px";
};

oWindowManager.openable(Dialog.prototype);
