// The browser side of the Window control, built by the init script that Window.initScript writes.
// Left and top are measured from the element relativeElementId when it is set, else from the page.
function IWindow(id, styleRootFolder, style, relativeElementId, containerId, contentId, initialMode, title, iconPath, url, overflow, status, left, top, width, height, minWidth, minHeight, opacity, pageOpacity, visibleOnLoad, isDraggable, isResizable, isModal, showCloseButton, showMinimizeButton, showMaximizeButton, showStatusBar, onInit, onPreOpen, onOpen, onDrag, onResize, onPreClose, onClose) {
    var self = this, wm = oWindowManager;
    wm.keep(this, id, opacity, pageOpacity, isModal, onPreOpen, onOpen, onPreClose, onClose);
    this.title = title;
    this.url = url;
    this.status = status;
    var base = relativeElementId ? document.getElementById(relativeElementId).getBoundingClientRect() : null;
    this.baseX = base ? Math.round(base.left + window.pageXOffset) : 0;
    this.baseY = base ? Math.round(base.top + window.pageYOffset) : 0;

    wm.frame(this, document.getElementById(containerId), style, title, iconPath, showCloseButton);
    if (showMaximizeButton) wm.button(this, "wdMax", "\u25a1", function () { self.maximize(); });
    if (url != null) {
        var page = document.getElementById(id + "_ct");
        this.body.appendChild(page);
        page.style.display = "";
        page.src = url;
    } else {
        var content = document.getElementById(contentId);
        this.body.appendChild(content);
        content.style.display = "";
        this.body.style.overflow = overflow.toLowerCase();
    }
    if (showStatusBar) wm.el("div", "wdStatus", this.frame).appendChild(document.createTextNode(status));
    if (isResizable) {
        var w, h;
        wm.track(wm.el("div", "wdGrip", this.frame), function () {
            w = self.width;
            h = self.height;
        }, function (dx, dy) {
            self.size(Math.max(minWidth, w + dx), Math.max(minHeight, h + dy));
            onResize.call(self);
        });
    }
    if (isDraggable) {
        wm.drag(this, function () {
            self.left = self.frame.offsetLeft - self.baseX;
            self.top = self.frame.offsetTop - self.baseY;
            onDrag.call(self);
        });
    }
    this.move(left, top);
    this.size(width, height);
    if (initialMode == "maximize") this.maximize();
    var zIndex = document.getElementById("h_" + id + "_zIndex");
    wm.front(this, zIndex && zIndex.value ? parseInt(zIndex.value, 10) : 0);
    wm.register(this);

    onInit.call(this);
    if (visibleOnLoad) this.Open();
}

IWindow.prototype.move = function (left, top) {
    this.left = left;
    this.top = top;
    this.frame.style.left = (this.baseX + left) + "px";
    this.frame.style.top = (this.baseY + top) + "px";
};

IWindow.prototype.size = function (width, height) {
    this.width = width;
    this.height = height;
    this.frame.style.width = width + "px";
    this.frame.style.height = height + "px";
};

// Fills the visible page, or gives back the place and size the window had before.
IWindow.prototype.maximize = function () {
    var n = this.normal, page = document.documentElement;
    if (n) {
        this.normal = null;
        this.move(n.left, n.top);
        this.size(n.width, n.height);
    } else {
        this.normal = { left: this.left, top: this.top, width: this.width, height: this.height };
        this.move(window.pageXOffset - this.baseX, window.pageYOffset - this.baseY);
        this.size(page.clientWidth, page.clientHeight);
    }
};

oWindowManager.openable(IWindow.prototype);
