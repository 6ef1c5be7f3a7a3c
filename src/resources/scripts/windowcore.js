// What Dialog, IWindow and the alerts share: the frame, dragging, the modal page cover, opacity
// and z-order, and oWindowManager.sHD(), which writes each window's state into its hidden fields
// before the form submits. A second copy of this file keeps what the first set up.
window.oWindowManager = window.oWindowManager || {
    windows: {},
    zTop: 100,

    // A window registered under an id already held replaces the old one.
    register: function (win) {
        this.windows[win.id] = win;
    },

    // Writes every registered window's state into the hidden fields that LoadPostData reads.
    sHD: function () {
        for (var id in this.windows) {
            var w = this.windows[id], n = w.normal || w;
            var state = {
                mode: w.normal ? "maximize" : "normal", left: n.left, top: n.top,
                width: n.width, height: n.height, opacity: w.opacity, title: w.title,
                status: w.status, url: w.url == null ? "__null" : w.url,
                visible: w.visible ? "1" : "0", zIndex: w.frame.style.zIndex
            };
            for (var name in state) {
                var field = document.getElementById("h_" + id + "_" + name);
                if (field) field.value = state[name];
            }
        }
    },

    // Keeps what show() and Open() or Close() read.
    keep: function (owner, id, opacity, pageOpacity, isModal, onPreOpen, onOpen, onPreClose, onClose) {
        owner.id = id;
        owner.opacity = opacity;
        owner.pageOpacity = pageOpacity;
        owner.isModal = isModal;
        owner.onPreOpen = onPreOpen;
        owner.onOpen = onOpen;
        owner.onPreClose = onPreClose;
        owner.onClose = onClose;
    },

    el: function (tag, className, parent) {
        var e = document.createElement(tag);
        e.className = className;
        if (parent) parent.appendChild(e);
        return e;
    },

    // Builds a frame in the style's class, at the owner's opacity: title bar (icon, title, buttons),
    // body, and the page cover beside it, and the close button when showCloseButton.
    frame: function (owner, container, style, title, iconPath, showCloseButton) {
        var f = this.el("div", style + " wdFrame", container);
        f.style.position = "absolute";
        f.style.display = "none";
        owner.frame = f;
        owner.cover = this.el("div", style + " wdCover", container);
        owner.cover.style.display = "none";
        this.opacity(f, owner.opacity);
        this.opacity(owner.cover, owner.pageOpacity);
        owner.bar = this.el("div", "wdTitleBar", f);
        if (iconPath) this.el("img", "wdIcon", owner.bar).src = iconPath;
        this.el("span", "wdTitle", owner.bar).appendChild(document.createTextNode(title));
        owner.buttons = this.el("span", "wdButtons", owner.bar);
        if (showCloseButton) this.button(owner, "wdClose", "\u00d7", function () { owner.Close(); });
        owner.body = this.el("div", "wdBody", f);
        var wm = this;
        f.onmousedown = function () { wm.front(owner); };
    },

    // Adds a title bar button before those already there.
    button: function (owner, className, text, onClick) {
        var b = this.el("a", className);
        owner.buttons.insertBefore(b, owner.buttons.firstChild);
        b.appendChild(document.createTextNode(text));
        b.onmousedown = function (e) { e.stopPropagation(); };
        b.onclick = function () { onClick(); return false; };
        return b;
    },

    // Opacity as a percentage from 0 to 100.
    opacity: function (e, percent) {
        e.style.opacity = percent / 100;
    },

    // Puts the frame, and its cover just under it, at zIndex, or else above every other frame.
    front: function (owner, zIndex) {
        zIndex = zIndex || (this.zTop += 2);
        this.zTop = Math.max(this.zTop, zIndex);
        owner.frame.style.zIndex = zIndex;
        owner.cover.style.zIndex = zIndex - 1;
    },

    // Shows or hides the frame, and the cover when the frame is modal.
    show: function (owner, visible) {
        owner.visible = visible;
        owner.frame.style.display = visible ? "" : "none";
        owner.cover.style.display = visible && owner.isModal ? "" : "none";
    },

    // Runs a pre-handler, then the change, then the handler; a pre-handler that returns false
    // stops it.
    toggle: function (owner, visible, pre, post) {
        if (pre.call(owner) === false) return;
        this.show(owner, visible);
        if (visible && owner.place) owner.place();
        post.call(owner);
    },

    // Gives a control's prototype Open() and Close(), each with its pre-handler and handler.
    openable: function (proto) {
        proto.Open = function () {
            oWindowManager.toggle(this, true, this.onPreOpen, this.onOpen);
        };
        proto.Close = function () {
            oWindowManager.toggle(this, false, this.onPreClose, this.onClose);
        };
    },

    // Follows the pointer from a mousedown on handle; onMove gets the distance moved so far.
    track: function (handle, onStart, onMove) {
        handle.onmousedown = function (e) {
            if (e.button != 0) return;
            var x = e.clientX, y = e.clientY;
            onStart();
            document.onmousemove = function (m) {
                onMove(Math.round(m.clientX - x), Math.round(m.clientY - y));
                return false;
            };
            document.onmouseup = function () {
                document.onmousemove = document.onmouseup = null;
            };
            return false;
        };
    },

    // Drags the owner's frame by its title bar, calling onDrag on each move.
    drag: function (owner, onDrag) {
        var f = owner.frame, x, y;
        this.track(owner.bar, function () {
            x = f.offsetLeft;
            y = f.offsetTop;
        }, function (dx, dy) {
            f.style.left = (x + dx) + "px";
            f.style.top = (y + dy) + "px";
            onDrag.call(owner);
        });
    }
};
