/*
 * Defines an ASP.NET server control that renders its child controls into a hidden content block
 * and then builds a script-side dialog around them in the browser. All settings are stored in
 * ViewState, seeded in the constructor, and read back by Render and initScript. Render emits the
 * core script, the dialog script, a style sheet and a style script, then writes the container and
 * content divs, and finally emits the init script built by initScript. For each script block,
 * Render either writes it inline or registers it as a startup script. The choice depends on
 * whether the control sits in a server form and on the page type tested by
 * CheckAjaxPageInheritance.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Web.UI.Design;
using System.Text;


namespace DrameTec.Window
{
    [ToolboxData("<{0}:Dialog runat=\"server\">[Dialog]</{0}:Dialog>")]
    [Designer(typeof(DialogDesigner))]
    [DefaultProperty("Dialog")]
    public class Dialog : Control, INamingContainer
    {
        /// <summary>
        /// Seeds every ViewState key that a property getter reads, because each getter casts the
        /// stored value directly and a missing key would make that cast throw. These values are set
        /// before view state tracking starts, so only values changed later are saved with the page.
        /// </summary>
        public Dialog()
        {
            //window default settings
            ViewState["left"] = 0;
            ViewState["top"] = 0;
            ViewState["width"] = 0;
            ViewState["height"] = 0;
            ViewState["opacity"] = 100;

            // VisibleOnLoad, IsModal, IsDraggable and ShowCloseButton are later written into the
            // init script as lowercase script booleans.
            ViewState["visibleonload"] = false;
            ViewState["ismodal"] = true;
            ViewState["isdraggable"] = true;
            ViewState["showclosebutton"] = true;

            // These default to empty strings rather than null, so Style and StyleRootFolder can
            // call LastIndexOf and initScript can compare against "".
            ViewState["title"] = "";
            ViewState["iconpath"] = "";
            ViewState["stylefolder"] = "";

            // Empty event scripts become empty function bodies in initScript, so each client event
            // handler exists but does nothing.
            ViewState["OnClientInit"] = "";
            ViewState["OnClientOpen"] = "";
            ViewState["OnClientPreOpen"] = "";
            ViewState["OnClientPreClose"] = "";
            ViewState["OnClientClose"] = "";
            ViewState["OnClientDrag"] = "";

            ViewState["zindex"] = 99;
            // initScript formats this enum by name, so the default reaches the browser as the text
            // 'SCREEN_CENTER'.
            ViewState["position"] = Positions.SCREEN_CENTER;
            // Because this defaults to true, script errors during init are shown in an alert
            // unless a page turns DebugMode off.
            ViewState["DebugMode"] = true;
            ViewState["pageopacity"] = 25;
        }

        /// <summary>
        /// Created anew on each Render call. initScript reads its isAjax flag, so initScript must
        /// only run after Render has set this field.
        /// </summary>
        private ScriptManagerHelper myScriptManager;
        private string myVersion = "1.6.0.8";

        //get base class for current assembly (for embedded resources)
        internal static Type GetBaseInterfaceType(Type t)
        {
            // Walks up from t and returns the first type whose base type name no longer contains
            // the namespace text. Example: for MyDialog deriving from Dialog, the base Dialog
            // matches, so the call recurses on Dialog; Dialog's base Control does not match, so
            // Dialog is returned.
            if (t.BaseType.ToString().IndexOf("DrameTec.Window") == -1)
            {
                return t;
            }
            return GetBaseInterfaceType(t.BaseType);
        }

        #region properties

        [Category("Position and Size"),
        Description("Gets or sets Left position of Dialog")]
        public virtual int Left
        {
            get
            {
                return (int)ViewState["left"];
            }
            set
            {
                ViewState["left"] = value;
            }
        }

        [Category("Position and Size"),
        Description("Gets or sets Top position of Dialog.")]
        public virtual int Top
        {
            get
            {
                return (int)ViewState["top"];
            }
            set
            {
                ViewState["top"] = value;
            }
        }

        [Category("Position and Size"),
        Description("Gets or sets Width of Dialog.")]
        public virtual int Width
        {
            get
            {
                // Width and Height default to 0 and are passed to the browser unchanged. Only the
                // designer preview substitutes minimum sizes.
                return (int)ViewState["width"];
            }
            set
            {
                ViewState["width"] = value;
            }
        }

        [Category("Position and Size"),
        Description("Gets or sets Height of Dialog.")]
        public virtual int Height
        {
            get
            {
                return (int)ViewState["height"];
            }
            set
            {
                ViewState["height"] = value;
            }
        }

        [Category("Displays"),
        Description("Gets or sets zIndex of Dialog.")]
        public int zIndex
        {
            get
            {
                return (int)ViewState["zindex"];
            }
            set
            {
                ViewState["zindex"] = value;
            }
        }
        [Category("Behaviours"),
        Description("Gets or sets whether Dialog is visible after page is loaded.")]
        public virtual bool VisibleOnLoad
        {
            get
            {
                return (bool)ViewState["visibleonload"];
            }
            set
            {
                ViewState["visibleonload"] = value;
            }
        }

        [Category("Displays"),
        Description("Gets or sets Opacity of Dialog.")]
        public virtual int Opacity
        {
            get
            {
                // Opacity defaults to 100 and PageOpacity to 25. Both are written as plain numbers
                // into the init script, with no range check here.
                return (int)ViewState["opacity"];
            }
            set
            {
                ViewState["opacity"] = value;
            }
        }

        [Category("Displays"),
        Description("Gets or Sets the Opacity value of filter background")]
        public virtual int PageOpacity
        {
            get
            {
                return (int)ViewState["pageopacity"];
            }
            set
            {
                ViewState["pageopacity"] = value;
            }
        }

        [Category("Behaviours"),
        Description("Gets or sets whether Dialod is modal")]
        public virtual bool IsModal
        {
            get
            {
                return (bool)ViewState["ismodal"];
            }
            set
            {
                ViewState["ismodal"] = value;
            }
        }

        [Category("Behaviours"),
        Description("Gets or sets whether Dialod can be dragged")]
        public virtual bool IsDraggable
        {
            get
            {
                return (bool)ViewState["isdraggable"];
            }
            set
            {
                ViewState["isdraggable"] = value;
            }
        }

        [Category("Header Settings"),
        Description("Gets or sets whether the close button is showed.")]
        public virtual bool ShowCloseButton
        {
            get
            {
                return (bool)ViewState["showclosebutton"];
            }
            set
            {
                ViewState["showclosebutton"] = value;
            }
        }

        [Category("Header Settings"),
        Description("Gets or sets Title of Dialog.")]
        public virtual string Title
        {
            get
            {
                return (string)ViewState["title"];
            }
            set
            {
                ViewState["title"] = value;
            }
        }

        [Category("Header Settings"),
        Description("Gets or sets IconPath of Dialog."),
        Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual string IconPath
        {
            get
            {
                return (string)ViewState["iconpath"];
            }
            set
            {
                ViewState["iconpath"] = value;
            }
        }

        [Category("Initiation"),
        Description("Gets or sets Style.")]
        private string Style
        {
            get
            {
                // Returns the last path segment of StyleFolder. Example: "/app/styles/blue" gives
                // "blue". A value with no slash gives the whole string, since LastIndexOf returns
                // -1 and the substring starts at 0. An empty folder gives "".
                string str = StyleFolder;
                return str.Substring(str.LastIndexOf("/") + 1);
            }
        }

        [Category("Initiation"),
        Description("Gets or sets root folder of styles.")]
        private string StyleRootFolder
        {
            get
            {
                string str = StyleFolder;
                // Returns everything before the last slash, or "" when there is none. Example:
                // "/app/styles/blue" gives "/app/styles", while "blue" gives "".
                return str.LastIndexOf("/") != -1 ? str.Substring(0, str.LastIndexOf("/")) : "";
            }
        }

        [Category("Displays"),
        Description("Gets or sets Folder that contain style for window.")]
        public virtual string StyleFolder
        {
            get
            {
                return (string)ViewState["stylefolder"];
            }
            set
            {
                // Backslashes become forward slashes before ResolveUrl, so Style and
                // StyleRootFolder can split the stored value on "/". A null value throws at the
                // Replace call.
                string str = value.Replace("\\", "/");
                str = ResolveUrl(str);
                ViewState["stylefolder"] = str;
            }
        }

        [Category("Events"),
        Description("Gets or sets script for Dialog Init event.")]
        public virtual string OnClientInit
        {
            get
            {
                return (string)ViewState["OnClientInit"];
            }
            set
            {
                ViewState["OnClientInit"] = value;
            }
        }

        [Category("Events"),
        Description("Gets or sets script for Dialog Open event.")]
        public virtual string OnClientOpen
        {
            get
            {
                return (string)ViewState["OnClientOpen"];
            }
            set
            {
                ViewState["OnClientOpen"] = value;
            }
        }

        [Category("Events"),
        Description("Gets or sets script for Dialog Open event.")]
        public virtual string OnClientPreOpen
        {
            get
            {
                return (string)ViewState["OnClientPreOpen"];
            }
            set
            {
                ViewState["OnClientPreOpen"] = value;
            }
        }

        [Category("Events"),
        Description("Gets or sets script for Window Drag event.")]
        public virtual string OnClientDrag
        {
            get
            {
                return (string)ViewState["OnClientDrag"];
            }
            set
            {
                ViewState["OnClientDrag"] = value;
            }
        }

        [Category("Events"),
        Description("Gets or sets script for Dialog Pre-Close event.")]
        public virtual string OnClientPreClose
        {
            get
            {
                return (string)ViewState["OnClientPreClose"];
            }
            set
            {
                ViewState["OnClientPreClose"] = value;
            }
        }

        [Category("Events"),
        Description("Gets or sets script for Dialog Close event.")]
        public virtual string OnClientClose
        {
            get
            {
                return (string)ViewState["OnClientClose"];
            }
            set
            {
                ViewState["OnClientClose"] = value;
            }
        }



        [Category("Position and Size"),
        Description("Gets or sets special position for dialog.")]
        public virtual Positions Position
        {
            get
            {
                return (Positions)ViewState["position"];
            }
            set
            {
                ViewState["position"] = value;
            }
        }

        [Description("Gets or sets whether error message will show when error occurs.")]

        public virtual bool DebugMode
        {
            get
            {
                return (bool)ViewState["DebugMode"];
            }
            set
            {
                ViewState["DebugMode"] = value;
            }
        }
        #endregion

        #region render
        protected override void Render(HtmlTextWriter writer)
        {
            StringBuilder js;
            String shortScriptPath;
            bool inServerForm = true;


            // Rebuilt on each render, so its async-callback and AJAX checks reflect the current
            // request.
            myScriptManager = new ScriptManagerHelper(this);

            // VerifyRenderingInServerForm throws when the control is not inside a form with
            // runat=server. The exception is swallowed and only clears inServerForm, which then
            // makes every script block below be written inline instead of registered.
            try
            {
                Page.VerifyRenderingInServerForm(this);
            }
            catch
            {
                inServerForm = false;
            }
            // During an async callback, the resource scripts, style sheet and style script are not
            // emitted again. Only the container markup and the init script follow.
            if (!myScriptManager.IsInAsyncCallback)
            {
                js = new StringBuilder();
                // Passing the type from GetBaseInterfaceType makes the embedded resource resolve
                // against this control's type, even when the runtime type is a subclass.
                shortScriptPath = Page.ClientScript.GetWebResourceUrl(
                    GetBaseInterfaceType(this.GetType()), "DrameTec.Window.resources.scripts.windowcore.js");
                js.Append("<script type=\"text/javascript\" src=\"" + shortScriptPath + "\"></script>");
                // The block is written inline outside a server form or on the page type tested by
                // CheckAjaxPageInheritance. Otherwise it is registered as a startup script, with
                // its URL as the key.
                if (!inServerForm || CheckAjaxPageInheritance())
                {
                    writer.Write(js);
                }
                else
                    myScriptManager.RegisterStartupScript(this, shortScriptPath, js.ToString(), false);

                // Same pattern for the dialog script, which comes after the core script in output
                // order.
                js = new StringBuilder();
                shortScriptPath = Page.ClientScript.GetWebResourceUrl(
                        GetBaseInterfaceType(this.GetType()), "DrameTec.Window.resources.scripts.dialog.js");
                js.Append("<script type=\"text/javascript\" src=\"" + shortScriptPath + "\"></script>");
                if (!inServerForm || CheckAjaxPageInheritance())
                {
                    writer.Write(js);
                }
                else
                    myScriptManager.RegisterStartupScript(this, shortScriptPath, js.ToString(), false);

                // An empty style falls back to the "default" style, for the style sheet and the style script.
                String styleName = Style == "" ? "default" : Style;
                // Example: StyleFolder "/app/styles/blue" yields href "/app/styles/blue/blue.css".
                // With no StyleFolder, StyleRootFolder is "", so the href becomes
                // "/default/default.css".
                writer.Write(@"<link rel='StyleSheet' media='all' type='text/css' href='{0}'>", this.StyleRootFolder + "/" + styleName + "/" + styleName + ".css");

                js = new StringBuilder();
                // The style script comes from the folder of the style sheet above.
                String styleFolder = Style == "" ? this.StyleRootFolder + "/default" : this.StyleFolder;
                // Example: with no StyleFolder, styleFolder is "/default" and the script path is
                // "/default/default.js". With "/app/styles/blue", the path is
                // "/app/styles/blue/blue.js".
                shortScriptPath = styleFolder + "/" + styleName + ".js";
                js.Append("<script type='text/javascript' src='" + shortScriptPath + "'></script>");
                // This calls the style script's function named "<Style>PreloadImage" when the script
                // defines it. The style's folder name must therefore be a valid script identifier
                // that matches the function the script defines.
                js.Append("<script type='text/javascript'>if (typeof " + styleName + "PreloadImage != \"undefined\") " + styleName + "PreloadImage('" + styleFolder + "');</script>");
                // Registration uses the style script path as its key, so two dialogs with the same
                // style pass the same key.
                if (!inServerForm || CheckAjaxPageInheritance())
                {
                    writer.Write(js);
                }
                else
                    myScriptManager.RegisterStartupScript(this, shortScriptPath, js.ToString(), false);
            }
            // myVersion is written into an HTML comment ahead of the markup; nothing else in this
            // control reads it.
            writer.Write("\n\n<!--   obout Dialog v." + myVersion + "  http://www.webcontrols.example   -->\n\n");

            // The outer div gets ID_container and the inner div ID_content. initScript passes both
            // names to the browser. The inner div starts with display:none, so the page itself
            // does not display the child controls.
            writer.Write("<div id='{0}'>", ID + "_container");
            writer.Write("<div id='{0}' style='display:none;'>", ID + "_content");

            ExpireManager em = new ExpireManager();
            // checkExpired selects how the children render. A result of 1 renders them plainly. A
            // result of 2 writes an absolutely positioned notice block and still renders them. A
            // result of 0 writes a notice and wraps the children in a hidden div. Any other value
            // renders no children.
            switch (em.checkExpired())
            {
                case (0): //date expired
                    writer.Write(@"<center><div style=""width:100%;text-align:center;border: 2px solid #cccccc;  font: 8pt verdana; background-color: #eeeeee;""><a href=""http://www.webcontrols.example"">obout Window</a><br />Evaluation has expired<br /><a href=""http://www.webcontrols.example/inc/purchase.aspx"">License ...</a></div></center>");
                    writer.Write("<div style='display:none'>");
                    base.Render(writer);
                    writer.Write("</div>");
                    break;
                case (1): //full version
                    base.Render(writer);
                    break;
                case (2): //date expired
                    writer.Write(@"<div style=""position:absolute;left:0px;top:-42px;text-align:center;border: 2px solid #cccccc; width:150px; height: 10 px;font: 8pt verdana; background-color: #eeeeee;""><a href=""http://www.webcontrols.example"">obout Window</a><br />Evaluation has expired<br /><a href=""http://www.webcontrols.example/inc/purchase.aspx"">License ...</a></div>");
                    base.Render(writer);
                    break;
            };
            writer.Write("</div>");
            writer.Write("</div>");

            // When written inline, the init script follows the container markup, so the element
            // IDs it names already appear earlier in the output. Otherwise it is registered with
            // the control ID as key.
            if (!inServerForm || CheckAjaxPageInheritance())
            {
                writer.Write(initScript(ID));
            }
            else
                myScriptManager.RegisterStartupScript(this, ID, initScript(ID), false);
        }
        #endregion

        #region script generation

        //initialize script generation
        private string initScript(string wID)
        {
            // Builds a global variable named after the control ID, plus an init<ID> function that
            // constructs the browser Dialog. The control ID must therefore be a valid script
            // identifier. Title and IconPath go through Window.JsEncode; the event scripts are
            // inserted without escaping.
            StringBuilder sb = new StringBuilder();
            // Constructor arguments are passed by position, so the order of the appends below
            // fixes which value each parameter receives.
            sb.Append("<script type='text/javascript' >");
            sb.AppendFormat("var {0};", wID);
            sb.AppendFormat("function init{0}()", wID);
            sb.Append("{");
            sb.Append("try");
            sb.Append("{");
            sb.AppendFormat("{0} = new Dialog(", wID);
            sb.AppendFormat("'{0}'", wID);
            sb.Append(",");
            // An empty StyleRootFolder is sent as "wdstyles/window", and an empty Style is sent as
            // "default".
            sb.AppendFormat("'{0}'", StyleRootFolder != "" ? StyleRootFolder : "wdstyles/window");
            sb.Append(",");
            sb.AppendFormat("'{0}'", Style != "" ? Style : "default");
            sb.Append(",");
            sb.AppendFormat("'{0}'", wID + "_container");
            sb.Append(",");
            sb.AppendFormat("'{0}'", wID + "_content");
            sb.Append(",");
            sb.AppendFormat("'{0}'", Window.JsEncode(Title));
            sb.Append(",");
            sb.AppendFormat("'{0}'", Window.JsEncode(IconPath));
            sb.Append(",");
            // The enum is formatted by its name, so the default arrives as 'SCREEN_CENTER'.
            sb.AppendFormat("'{0}'", Position);
            sb.Append(",");
            // Each event script becomes the body of an anonymous function. An empty script yields
            // "function(){}".
            sb.AppendFormat("{0}", "function(){" + OnClientInit + "}");
            sb.Append(",");
            sb.AppendFormat("{0}", "function(){" + OnClientPreOpen + "}");
            sb.Append(",");
            sb.AppendFormat("{0}", "function(){" + OnClientOpen + "}");
            sb.Append(",");
            sb.AppendFormat("{0}", "function(){" + OnClientDrag + "}");
            sb.Append(",");
            sb.AppendFormat("{0}", "function(){" + OnClientPreClose + "}");
            sb.Append(",");
            sb.AppendFormat("{0}", "function(){" + OnClientClose + "}");
            sb.Append(",");
            // Numeric settings are written as bare integer literals without quotes.
            sb.AppendFormat("{0}", Left);
            sb.Append(",");
            sb.AppendFormat("{0}", Top);
            sb.Append(",");
            sb.AppendFormat("{0}", Width);
            sb.Append(",");
            sb.AppendFormat("{0}", Height);
            sb.Append(",");
            sb.AppendFormat("{0}", Opacity);
            sb.Append(",");
            sb.AppendFormat("{0}", PageOpacity);
            sb.Append(",");
            sb.AppendFormat("{0}", zIndex);
            sb.Append(",");
            // bool.ToString gives "True" or "False", which are not script literals, so the values
            // are lowercased to true and false.
            sb.AppendFormat("{0}", VisibleOnLoad.ToString().ToLower());
            sb.Append(",");
            sb.AppendFormat("{0}", IsModal.ToString().ToLower());
            sb.Append(",");
            sb.AppendFormat("{0}", IsDraggable.ToString().ToLower());
            sb.Append(",");
            sb.AppendFormat("{0}", ShowCloseButton.ToString().ToLower());
            sb.Append(");");
            sb.Append("}");
            // The browser catches any exception thrown while constructing the dialog. With
            // DebugMode off it is ignored; with it on, the message goes to an alert.
            sb.Append("catch(e)");
            sb.Append("{");
            if (DebugMode) sb.Append("alert('obout Window init:'+e.toString());");
            sb.Append("}");
            sb.Append("}");
            // On an AJAX request or the tested page type, the init function is called as soon as
            // the script block runs. Otherwise it is attached to window.onload.
            if (myScriptManager.isAjax || CheckAjaxPageInheritance())
            {
                sb.AppendFormat("init{0}();", wID);
            }
            else
            {
                // The previous onload handler is kept in a global, and the new handler calls it
                // before init. Example: ID "dlg1" stores the old handler in olddlg1load and then
                // calls initdlg1.
                sb.AppendFormat("old{0}load = window.onload;", wID);
                sb.Append("window.onload=function(evt)");
                sb.Append("{");
                sb.AppendFormat("if (old{0}load!=null) old{0}load();", wID);
                sb.AppendFormat("init{0}();", wID);
                sb.Append("};");
            }

            sb.Append(" </script> ");
            return sb.ToString();
        }

        #endregion

        #region helpers

        /// <summary>
        /// This method checks, if the current page class is inherited from original Page class. 
        /// It traverses class hierarchy chain, thereby checking, if there is a match with oboutAjaxPage class
        /// </summary>
        /// <returns>True, if the current page class is derived chain is obout class and is derived from Page class.</returns>
        private bool CheckAjaxPageInheritance()
        {
            // The walk starts at the base class of the page's runtime type, because ASP.NET
            // compiles each page into a class derived from its code-behind class.
            Type baseType = Page.GetType().BaseType;

            while (baseType != null)
            {
                if (baseType.ToString() == "DrameTec.oboutAJAXPage")
                {
                    return true;
                }
                try
                {
                    // Steps one level up by creating an instance of the current type and reading
                    // its base type. This needs a parameterless constructor. Any exception, for
                    // example from an abstract type, ends the walk with false.
                    baseType = Activator.CreateInstance(baseType).GetType().BaseType;
                }
                catch // this needs to be here because it seems that activator sometimes spits out an error message
                {
                    return false;
                }
            }
            return false;
        }
        #endregion
    }
}
