/*
 * Implements an ASP.NET server control that renders a window container, either around its child
 * controls or as an empty iframe for a URL, plus a design-time preview of it. Every setting lives
 * in ViewState, with defaults set in the constructor. OnPreRender copies the state the browser may
 * change (mode, position, size, opacity, title, status, URL, visibility and stacking order) into
 * hidden fields named h_<ID>_<name>. LoadPostData reads those same fields back on the next
 * postback, so client-side changes survive round trips. Render writes or registers the style sheet
 * and script files, then the container markup, then an init script that passes every setting to
 * the client-side IWindow constructor; a control with no ID gets none of the hidden fields,
 * container markup or init script.
 */
using System;
using System.Web.UI;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Web.UI.Design;

namespace DrameTec.Window
{
	#region Window Class

	/// <summary>
	/// INamingContainer scopes the IDs of child controls under this window. IPostBackDataHandler is
	/// the interface through which LoadPostData is called once OnPreRender has registered the
	/// control for post-back.
	/// </summary>
	[ToolboxData("<{0}:Window runat=\"server\">[Window]</{0}:Window>")]
    [Designer(typeof(WindowDesigner))]
	[DefaultProperty("Window")]
	public class Window : Control, INamingContainer,IPostBackDataHandler  {	
		#region Member Variables

		/// <summary>
		/// A new helper is created at the start of each Render, and initScript reads it, so
		/// initScript must only run after Render has assigned this field.
		/// </summary>
		ScriptManagerHelper myScriptManager;
		/// <summary>
		/// Written into the HTML comment that Render emits ahead of the markup.
		/// </summary>
		private string myVersion = "1.6.1.1"; // Window Version
		/// <summary>
		/// Set in OnPreRender when ID is null and never reset. Render checks it to skip the
		/// container markup and the init script.
		/// </summary>
		private bool blankID=false;
		/// <summary>
		/// Round-tripped only through the h_&lt;ID&gt;_zIndex hidden field, not ViewState, so it is
		/// an empty string on the first request and afterwards holds whatever the browser posted.
		/// </summary>
		private string hzIndex = "";

		#endregion

		#region Constructor

		/// <summary>
		/// Window's Constructor
		/// </summary>
		public Window() {
			// Each property getter unboxes its ViewState entry with a direct cast, so every key
			// needs a default here, or the cast would fail. These writes also bypass the clamping
			// in the Width and Height setters.
			ViewState["InitialMode"] = InitialModes.NORMAL;
			ViewState["left"] = 0;
			ViewState["top"] = 0;
			ViewState["width"] = 320;
			ViewState["height"] = 240;

			ViewState["minwidth"] = 0;
			ViewState["minheight"] = 0;

			ViewState["opacity"] = 100;
			ViewState["visibleonload"] = true;
			ViewState["isdraggable"] = true;
			ViewState["isresizable"] = true;
			ViewState["ismodal"] = false;
			
			ViewState["closebutton"] = true;
			ViewState["minimizebutton"] = false;
			ViewState["maximizebutton"] = false;
			ViewState["showstatusbar"] = true;
				
			ViewState["title"] = "";
			ViewState["iconpath"] = "";
			ViewState["status"] = "";

			ViewState["pageopacity"] = 25;

			ViewState["OnClientInit"] = "";
			ViewState["OnClientPreOpen"] = "";
			ViewState["OnClientOpen"] = "";
			ViewState["OnClientPreClose"] = "";
			ViewState["OnClientClose"] = "";
			ViewState["OnClientResize"] = "";
			ViewState["OnClientDrag"] = "";

			ViewState["relativeelementid"] = "";
			
			ViewState["stylefolder"] = "";
			// Null, unlike an empty string, selects the branch in Render that renders child
			// controls inline instead of an iframe.
			ViewState["url"] = null;
			ViewState["overflow"] = OverflowStyles.HIDDEN;
			ViewState["EnableClientSideControl"] = false;

			// Defaults to true, so a failure in the generated init script shows a browser alert
			// unless this is turned off.
			ViewState["DebugMode"] = true;
		}
		#endregion
		
		#region Public Properties

		/// <summary>
		/// Gets or sets Left position of Window
		/// </summary>
		[Category("Position and Size"), Description("Gets or sets Left position of Window")]
		public virtual int Left {
			get { return (int)ViewState["left"];}
			set { ViewState["left"] = value;}
		}
		
		/// <summary>
		/// Gets or sets Top position of Window
		/// </summary>
		[Category("Position and Size"), Description("Gets or sets Top position of Window")]
		public virtual int Top {
			get { return (int)ViewState["top"]; }
			set { ViewState["top"] = value; }
		}

		/// <summary>
		/// Gets or sets width of Window
		/// </summary>
		[Category("Position and Size"), Description("Gets or sets width of Window")]
		public virtual int Width {
			get { return (int)ViewState["width"]; }
			set { 
				// Values are clamped up to MinWidth, and a value equal to MinWidth also stores
				// MinWidth. For example, with MinWidth 200, setting 150 stores 200 and setting 320
				// stores 320.
				ViewState["width"] = (value>MinWidth)?value:MinWidth; 
			}
		}
		
		/// <summary>
		/// Gets or sets height of Window
		/// </summary>
		[Category("Position and Size"), Description("Gets or sets height of Window")]
		public virtual int Height {
			get { return (int)ViewState["height"]; }
			set { 
				ViewState["height"] = (value>MinHeight)?value:MinHeight; 
			}
		}
		/// <summary>
		/// Gets or sets min width of Window
		/// </summary>
		[Category("Position and Size"), Description("Gets or sets min width of Window")]
		public virtual int MinWidth {
			get { return (int)ViewState["minwidth"]; }
			// Raising the minimum above the current width grows the width. With Width 320, setting
			// MinWidth to 400 makes Width 400, while lowering the minimum never shrinks the width.
			set { ViewState["minwidth"] = value; if (value>Width) Width = value;}
		}
		
		/// <summary>
		/// Gets or sets min height of Window
		/// </summary>
		[Category("Position and Size"), Description("Gets or sets min height of Window")]
		public virtual int MinHeight {
			get { return (int)ViewState["minheight"]; }
			// Mirrors MinWidth: a new minimum above the current height pushes Height up to it.
			set { ViewState["minheight"] = value; if (value>Height) Height = value;}
		}
		
		/// <summary>
		/// Gets or sets whether Window is visible after page is loaded.
		/// </summary>
		[Category("Behaviours"), Description("Gets or sets whether Window is visible after page is loaded.")]
		public virtual bool VisibleOnLoad {
			get { return (bool)ViewState["visibleonload"]; }
			set { ViewState["visibleonload"] = value; }
		}

		/// <summary>
		/// Gets or sets Opacity of Window.
		/// </summary>
		[Category("Displays"), Description("Gets or sets Opacity of Window.")]
		public virtual int Opacity {
			get { return (int)ViewState["opacity"]; }
			set { ViewState["opacity"] = value; }
		}

		/// <summary>
		/// Get or set the Opacity value of filter background
		/// </summary>
		[Category("Displays"), Description("Get or set the Opacity value of filter background")]
		public virtual int PageOpacity {
			get { return (int)ViewState["pageopacity"]; }
			set { ViewState["pageopacity"] = value; }
		}
		
		/// <summary>
		/// Gets or sets whether Dialod can be dragged.
		/// </summary>
		[Category("Behaviours"), Description("Gets or sets whether Dialod can be dragged.")]
		public virtual bool IsDraggable {
			get { return (bool)ViewState["isdraggable"]; }
			set { ViewState["isdraggable"] = value; }
		}
		
		/// <summary>
		/// Gets or sets whether Dialod can be resized.
		/// </summary>
		[Category("Behaviours"), Description("Gets or sets whether Dialod can be resized.")]
		public virtual bool IsResizable {
			get { return (bool)ViewState["isresizable"]; }
			set { ViewState["isresizable"] = value; }
		}

		/// <summary>
		/// Gets or sets whether Dialod is modal.
		/// </summary>
		[Category("Behaviours"), Description("Gets or sets whether Dialod is modal.")]
		public virtual bool IsModal {
			get { return (bool)ViewState["ismodal"]; }
			set { ViewState["ismodal"] = value; }
		}

		/// <summary>
		/// Gets or sets whether the close button is showed.
		/// </summary>
		[Category("Header Settings"), Description("Gets or sets whether the close button is showed.")]
		public virtual bool ShowCloseButton {
			get { return (bool)ViewState["closebutton"]; }
			set { ViewState["closebutton"] = value; }
		}
		
		/// <summary>
		/// Gets or sets whether the Maximize button is showed.
		/// </summary>
		[Category("Header Settings"), Description("Gets or sets whether the Maximize button is showed.")]
		public bool ShowMaximizeButton {
			get { return (bool)ViewState["maximizebutton"]; }
			set { ViewState["maximizebutton"] = value; }
		}
		
		/// <summary>
		/// Gets or sets whether the Minimize button is showed.
		/// </summary>
		[Category("Header Settings"), Description("Gets or sets whether the Minimize button is showed.")]
		private bool ShowMinimizeButton {
			get { return (bool)ViewState["minimizebutton"]; }
			set { ViewState["minimizebutton"] = value; }
		}

		/// <summary>
		/// Gets or sets whether the initial mode of Window: normal or maximize.
		/// </summary>
		[Category("Header Settings"), Description("Gets or sets whether the initial mode of Window: normal or maximize.")]
		public InitialModes InitialMode {
			get { return (InitialModes)ViewState["InitialMode"]; }
			set { ViewState["InitialMode"] = value; }
		}
		
		/// <summary>
		/// Gets or sets whether statusbar is shown.
		/// </summary>
		[Category("Displays"), Description("Gets or sets whether statusbar is shown.")]
		public virtual bool ShowStatusBar {
			get { return (bool)ViewState["showstatusbar"]; }
			set { ViewState["showstatusbar"] = value; }
		}

		/// <summary>
		/// Gets or sets Title of Window.
		/// </summary>
		[Category("Header Settings"), Description("Gets or sets Title of Window.")]
		public virtual string Title {
			get { return (string)ViewState["title"]; }
			set { ViewState["title"] = value; }
		}

		/// <summary>
		/// Gets or sets IconPath of Window.
		/// </summary>
		[Category("Header Settings"), Description("Gets or sets IconPath of Window."),Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public virtual string IconPath {
			get { return (string)ViewState["iconpath"]; }
			set { ViewState["iconpath"] = value;  }
		}
		
		/// <summary>
		/// Gets or sets Status of Window.
		/// </summary>
		[Description("Gets or sets Status of Window.")]
		public virtual string Status {
			get { return (string)ViewState["status"]; }
			set { ViewState["status"] = value;  }
		}

		/// <summary>
		/// Gets or sets script for Window Init event.
		/// </summary>
		[Category("Events"), Description("Gets or sets script for Window Init event.")]
		public virtual string OnClientInit {
			get { return (string)ViewState["OnClientInit"]; }
			set { ViewState["OnClientInit"] = value;  }
		}

		/// <summary>
		/// Gets or sets script for Window Pre-Open event.
		/// </summary>
		[Category("Events"), Description("Gets or sets script for Window Pre-Open event.")]
		public virtual string OnClientPreOpen {
			get { return (string)ViewState["OnClientPreOpen"]; }
			set { ViewState["OnClientPreOpen"] = value;  }
		}

		/// <summary>
		/// Gets or sets script for Window Open event.
		/// </summary>
		[Category("Events"), Description("Gets or sets script for Window Open event.")]
		public virtual string OnClientOpen {
			get { return (string)ViewState["OnClientOpen"]; }
			set { ViewState["OnClientOpen"] = value;  }
		}

		/// <summary>
		/// Gets or sets script for Window Pre-Close event.
		/// </summary>
		[Category("Events"), Description("Gets or sets script for Window Pre-Close event.")]
		public virtual string OnClientPreClose {
			get { return (string)ViewState["OnClientPreClose"]; }
			set { ViewState["OnClientPreClose"] = value;  }
		}
		
		/// <summary>
		/// Gets or sets script for Window Close event.
		/// </summary>
		[Category("Events"), Description("Gets or sets script for Window Close event.")]
		public virtual string OnClientClose {
			get { return (string)ViewState["OnClientClose"]; }
			set { ViewState["OnClientClose"] = value;  }
		}

		/// <summary>
		/// Gets or sets script for Window Drag event.
		/// </summary>
		[Category("Events"), Description("Gets or sets script for Window Drag event.")]
		public virtual string OnClientDrag {
			get { return (string)ViewState["OnClientDrag"]; }
			set { ViewState["OnClientDrag"] = value;  }
		}

		/// <summary>
		/// Gets or sets script for Window Resize event.
		/// </summary>
		[Category("Events"), Description("Gets or sets script for Window Resize event.")]
		public virtual string OnClientResize {
			get { return (string)ViewState["OnClientResize"]; }
			set { ViewState["OnClientResize"] = value;  }
		}
		
		/// <summary>
		/// Gets or sets ID of the element which Windows will have relative position to.
		/// </summary>
		[Category("Extras"), Description("Gets or sets ID of the element which Windows will have relative position to.")]
		public virtual string RelativeElementID {
			get { return (string)ViewState["relativeelementid"]; }
			set { ViewState["relativeelementid"] = value; }
		}

		/// <summary>
		/// Gets or sets whether extra client-side functions can be used such as windowalert().
		/// </summary>
		[Category("Extras"), Description("Gets or sets whether extra client-side functions can be used such as windowalert().")]
		public virtual bool EnableClientSideControl {
			get { return (bool)ViewState["EnableClientSideControl"]; }
			set { ViewState["EnableClientSideControl"] = value; }
		}

		/// <summary>
		/// Gets or sets Style.
		/// </summary>
		[Category("Initiation"), Description("Gets or sets Style.")]
		internal string Style {
			get {
				string _Value = StyleFolder;
				// Takes the last path segment of StyleFolder, so "/app/styles/blue" gives "blue".
				// A folder with no slash is returned whole, because LastIndexOf yields -1 and
				// Substring(0) keeps everything.
				return _Value.Substring(_Value.LastIndexOf("/") + 1);
			}
		}

		/// <summary>
		/// Gets or sets root folder of styles.
		/// </summary>
		[Category("Initiation"), Description("Gets or sets root folder of styles.")]
		internal string StyleRootFolder {
			get {
				string _Value = StyleFolder;
				// Everything before the last slash, so "/app/styles/blue" gives "/app/styles". It
				// is empty when StyleFolder has no slash.
				return (_Value.LastIndexOf("/") != -1) ? _Value.Substring(0, _Value.LastIndexOf("/")) : "";
			}
		}

		/// <summary>
		/// Gets or sets Folder that contain style for window.
		/// </summary>
		[Category("Displays"), Description("Gets or sets Folder that contain style for window.")]
		public virtual string StyleFolder {
			get { return (string)ViewState["stylefolder"]; }
			set {
				// Backslashes become forward slashes before ResolveUrl, so "~\styles\blue" is
				// stored as the app-relative URL resolved from "~/styles/blue". Style and
				// StyleRootFolder split this stored value.
				string _Value = value.Replace("\\", "/");
				_Value = ResolveUrl(_Value);
				ViewState["stylefolder"] = _Value;
			}
		}

		/// <summary>
		/// Gets or sets Url to be loaded into Window.
		/// </summary>
		[Category("Content Settings"), Description("Gets or sets Url to be loaded into Window.")]
		public virtual string Url {
			// The value stays null when not set. LoadPostData and OnPreRender carry null through
			// the hidden field as the text "__null".
			get { return (string)ViewState["url"]; }
			set { ViewState["url"] = value; }
		}

		/// <summary>
		/// Gets or sets overflow behaviours.
		/// </summary>
		[Category("Content Settings"), Description("Gets or sets overflow behaviours.")]
		public virtual OverflowStyles Overflow {
			get { return (OverflowStyles)ViewState["overflow"]; }
			set { ViewState["overflow"] = value; }
		}
		
		/// <summary>
		/// Gets or sets whether error message will show when error occurs.
		/// </summary>
		[Description("Gets or sets whether error message will show when error occurs.")]
		public virtual bool DebugMode {
			get { return (bool)ViewState["DebugMode"];}
			set { ViewState["DebugMode"] = value; }
		}
		#endregion
		
		#region Public Methods

		/// <summary>
		/// RaisePostDataChangedEvent
		/// </summary>
		public void RaisePostDataChangedEvent() {}
		/// <summary>
		/// LoadPostData
		/// </summary>
		public bool LoadPostData(string postDataKey, NameValueCollection postCollection) {
			// Without an ID, OnPreRender registers no hidden fields and no post-back, so there is
			// nothing to read.
			if (ID==null) return false;			
			// The field holds the lower-cased enum name written by OnPreRender. Any other value,
			// including a missing field, falls back to NORMAL.
			string mode = postCollection["h_" + ID + "_mode"];
			switch (mode) {
				case "normal":
					InitialMode = InitialModes.NORMAL;
					break;
				case "maximize":
					InitialMode = InitialModes.MAXIMIZE;
					break;
				default:
					InitialMode = InitialModes.NORMAL;
					break;
			}
		
			// Convert.ToInt32 returns 0 for a missing (null) field and throws FormatException for
			// non-numeric text. A posted width or height of 0 is then clamped up to MinWidth or
			// MinHeight by their setters.
			Top = Convert.ToInt32(postCollection["h_" + ID + "_top"]);
			Left = Convert.ToInt32(postCollection["h_" + ID + "_left"]);
			// MinWidth and MinHeight are not posted, so the clamp uses the minimums restored from
			// ViewState.
			Width= Convert.ToInt32( postCollection["h_" + ID + "_width"]);
			Height = Convert.ToInt32(postCollection["h_" + ID + "_height"]);		
			Opacity = Convert.ToInt32(postCollection["h_" + ID + "_opacity"]);
			Title = postCollection["h_" + ID + "_title"];
			Status = postCollection["h_" + ID + "_status"];
			// "__null" is the sentinel OnPreRender writes for a null Url, so null survives the
			// round trip as distinct from an empty string.
			Url = (postCollection["h_" + ID + "_url"]!="__null")?postCollection["h_" + ID + "_url"]:null;
			// Only the exact text "1" counts as visible; anything else, including a missing field,
			// gives false.
			VisibleOnLoad = postCollection["h_" + ID + "_visible"]=="1";
			hzIndex = postCollection["h_" + ID + "_zIndex"];		
			// Always reports a change, so ASP.NET then calls RaisePostDataChangedEvent, which does
			// nothing.
			return true;
		}
		
		#endregion
		
		#region Protected Methods

		protected override void OnPreRender(EventArgs e) {
			// Records a missing ID for Render as well, which uses the same flag to skip markup
			// that depends on the ID.
			if (ID==null) blankID = true;
			if (!blankID) {
				// Each field name and value format here must match the one LoadPostData parses,
				// e.g. h_Window1_mode holds "normal" or "maximize".
				Page.ClientScript.RegisterHiddenField("h_" + ID + "_mode",InitialMode.ToString().ToLower());			
				Page.ClientScript.RegisterHiddenField("h_" + ID + "_top",Top.ToString());
				Page.ClientScript.RegisterHiddenField("h_" + ID + "_left",Left.ToString());
				Page.ClientScript.RegisterHiddenField("h_" + ID + "_width",Width.ToString());
				Page.ClientScript.RegisterHiddenField("h_" + ID + "_height",Height.ToString());
				Page.ClientScript.RegisterHiddenField("h_" + ID + "_opacity",Opacity.ToString());
				Page.ClientScript.RegisterHiddenField("h_" + ID + "_title",Title);
				Page.ClientScript.RegisterHiddenField("h_" + ID + "_status",Status);
				// Writes the "__null" sentinel for a null Url, which LoadPostData turns back into
				// null.
				Page.ClientScript.RegisterHiddenField("h_" + ID + "_url",(Url!=null)?Url:"__null");
				Page.ClientScript.RegisterHiddenField("h_" + ID + "_visible",(VisibleOnLoad)?"1":"0");
				Page.ClientScript.RegisterHiddenField("h_" + ID + "_zIndex",hzIndex);
				// Needed because no form field is named after this control's UniqueID, so ASP.NET
				// would otherwise never call LoadPostData.
				Page.RegisterRequiresPostBack(this);
				// Uses the same type and key for every instance, so the submit statement is
				// registered once per page however many windows it holds.
				Page.ClientScript.RegisterOnSubmitStatement(this.GetType(), "oWindowManager.sHD()","oWindowManager.sHD()");
			}
		}

		/// <summary>
		/// Render main function
		/// </summary>
		/// <param name="writer"></param>		
		protected override void Render(HtmlTextWriter writer) {
			string _html;
			string _src;
			bool _inServerForm = true;
            // Reassigned on every render; initScript and the branches below read this instance.
            myScriptManager = new ScriptManagerHelper(this);
			try {
				// This throws when the control is not inside a runat=server form. The catch turns
				// that into a flag that makes every script below be written inline instead of
				// registered.
				Page.VerifyRenderingInServerForm(this);
			}
			catch {
				_inServerForm = false;
			}
            writer.Write("\n\n<!--   obout Window v." + myVersion + "  http://www.obout.example   -->\n\n");
            // During an async callback the style sheet and shared script files are not emitted
            // again.
            if (!myScriptManager.IsInAsyncCallback) {
                // With StyleFolder "/app/styles/blue" the href is "/app/styles/blue/blue.css", and
                // the script below is "/app/styles/blue/blue.js".
                writer.Write("<link rel='StyleSheet' media='all' type='text/css' href='{0}'>", StyleFolder + "/" + Style + ".css");
                _html = "";
                _src = StyleFolder + "/" + Style + ".js";

                _html += "<script type='text/javascript' src='" + _src + "'></script>";
                // Calls <Style>PreloadImage with the style folder only if the style script defined
                // that function.
                _html += "<script type='text/javascript'>if (typeof " + Style + "PreloadImage !=\"undefined\") " + Style + "PreloadImage('" + StyleFolder + "');</script>";

                // Outside a server form, or on a page deriving from DrameTec.oboutAJAXPage, the
                // script tags go straight into the output. Otherwise they are registered as
                // startup scripts keyed by their URL.
                if (!_inServerForm || CheckAjaxPageInheritance()) {
                    writer.Write(_html);
                }
                else {
                    myScriptManager.RegisterStartupScript(this, _src, _html, false);
                }

                _html = "";
                // GetWebResourceUrl locates the embedded resource through the assembly of the type
                // it is given. Passing the resolved base type keeps the lookup pointed at the
                // assembly that holds Window even when a subclass is rendered.
                _src = Page.ClientScript.GetWebResourceUrl(GetBaseInterfaceType(this.GetType()), "DrameTec.Window.resources.scripts.windowcore.js");
                _html += "<script type=\"text/javascript\" src=\"" + _src + "\"></script>";

                if (!_inServerForm || CheckAjaxPageInheritance()) {
                    writer.Write(_html);
                }
                else {
                    myScriptManager.RegisterStartupScript(this, _src, _html, false);
                }
            }

			// Defines a global windowalert that forwards to winalert. If winalert throws, for
			// example because it is not defined yet, the call is retried every 200 ms. The retry
			// rebuilds the call as a string, wrapping each non-null argument in single quotes and
			// passing null arguments as the literal null.
			if (EnableClientSideControl) {
				writer.Write("<script>");
				writer.Write("__windowAlertsSRF='{0}';",StyleRootFolder);
				writer.Write("__windowAlertsDS='{0}';",Style);
				writer.Write("function windowalert(message,title,type)");
				writer.Write("{");
				writer.Write("try { winalert(message,title,type); }");
				writer.Write("catch(e)");
				writer.Write("{");
				writer.Write("var iMes = (message==null)?\"null\":\"'\"+message+\"'\";");
				writer.Write("var iTit = (title==null)?\"null\":\"'\"+title+\"'\";");
				writer.Write("var iTyp = (type==null)?\"null\":\"'\"+type+\"'\";");
				writer.Write("setTimeout(\"windowalert(\"+iMes+\",\"+iTit+\",\"+iTyp+\")\",200);");
				writer.Write("}");
				writer.Write("}");
				writer.Write("</script>");

                _html = "";
                _src = Page.ClientScript.GetWebResourceUrl(GetBaseInterfaceType(this.GetType()), "DrameTec.Window.resources.scripts.dialog.js");
                _html += "<script type=\"text/javascript\" src=\"" + _src + "\"></script>";

                if (!_inServerForm || CheckAjaxPageInheritance()) {
                    writer.Write(_html);
                }
                else {
                    myScriptManager.RegisterStartupScript(this, _src, _html, false);
                }

                _html = "";
                _src = Page.ClientScript.GetWebResourceUrl(GetBaseInterfaceType(this.GetType()), "DrameTec.Window.resources.scripts.builtinwindow.js");
                _html += "<script type=\"text/javascript\" src=\"" + _src + "\"></script>";

                if (!_inServerForm || CheckAjaxPageInheritance()) {
                    writer.Write(_html);
                }
                else {
                    myScriptManager.RegisterStartupScript(this, _src, _html, false);
                }
			}

			// Everything from here on, including the container and the init script, needs an ID.
			if (!blankID) {
                if (!myScriptManager.IsInAsyncCallback) {
                    _html = "";
                    _src = Page.ClientScript.GetWebResourceUrl(GetBaseInterfaceType(this.GetType()), "DrameTec.Window.resources.scripts.iwindow.js");
                    _html += "<script type=\"text/javascript\" src=\"" + _src + "\"></script>";

                    if (!_inServerForm || CheckAjaxPageInheritance()) {
                        writer.Write(_html);
                    }
                    else {
                        myScriptManager.RegisterStartupScript(this, _src, _html, false);
                    }
                }

			ExpireManager lExpManager = new ExpireManager();
			// When checkExpired returns anything other than 1, Url becomes an empty string rather
			// than null. The iframe branch below is then rendered instead of the child controls.
			if (lExpManager.checkExpired() != 1) Url = "";

			// The element IDs built from ID here (_container, _content, _back, _ct) are the ones
			// initScript hands to the client constructor.
			writer.Write("<div id='{0}'>", ID + "_container");
		
			// A null Url renders the child controls inside a hidden _content div, plus a hidden
			// _back iframe whose source is javascript:false.
			if (Url==null) {
				writer.Write("<div id='{0}' style='display:none;'>", ID + "_content");
				writer.Write("<iframe id='{0}' src='javascript:false;' style='display:none;'></iframe>", ID + "_back");

			
			// Case 1 renders the child controls plainly. Cases 0 and 2 write a notice in front of
			// them. Any other return value writes no content here.
			switch (lExpManager.checkExpired())
      {
				case 0:
					writer.Write("<center><div style=\"width:100%;text-align:center;border: 2px solid #cccccc;  font: 8pt verdana; background-color: #eeeeee;\"><a href=\"http://www.obout.example\">obout Window</a><br />Evaluation has expired<br /><a href=\"http://www.obout.example/inc/purchase.aspx\">License ...</a></div></center>");
					// The child controls are still rendered in this case, only inside a hidden
					// div.
					writer.Write("<div style='display:none'>");
					base.Render(writer);
					writer.Write("</div>");
					break;
				case 1: 
					base.Render(writer);
					break;
				case 2:
					writer.Write("<center><div style=\"position:absolute;left:0px;top:-43px;text-align:center;border: 2px solid #cccccc; width:150px; height: 10 px;font: 8pt verdana; background-color: #eeeeee;\"><a href=\"http://www.obout.example\">obout Window</a><br />Evaluation has expired<br /><a href=\"http://www.obout.example/inc/purchase.aspx\">License ...</a></div></center>");
					base.Render(writer);
					break;
			}
			
			

			writer.Write("</div>");

			} else {
				string _over = "";
				// Maps the enum to the iframe scrolling attribute: AUTO gives auto, HIDDEN gives
				// no, SCROLL gives yes. Any other value leaves the attribute empty.
				switch (Overflow) {
					case OverflowStyles.AUTO: _over = "auto"; break;
					case OverflowStyles.HIDDEN: _over = "no"; break;
					case OverflowStyles.SCROLL: _over = "yes"; break;
				}

				// The iframe starts hidden with javascript:false as its source. Url itself reaches
				// the client only through initScript.
				writer.Write("<iframe id='{0}' src='javascript:false;' style='display:none;' scrolling='{1}' frameborder='0' ></iframe>", ID+"_ct", _over);
			}
			writer.Write("</div>");
			// Same inline-or-register choice as for the script files, but the init script is
			// registered under the control's ID, so each window gets its own entry.
			if (!_inServerForm || CheckAjaxPageInheritance()) {
				writer.Write(initScript(ID));
			}
			else {
				myScriptManager.RegisterStartupScript(this, ID, initScript(ID), false);
			}
			}
		}
		#endregion

		#region Private Methods

		// Get BaseInterface Type
		internal static Type GetBaseInterfaceType(Type t) {
			// Walks up the type chain while the base type still lives in the DrameTec.Window
			// namespace. It returns the last type whose base is outside it, which is Window itself
			// for any subclass chain.
			if(t.BaseType.ToString().IndexOf("DrameTec.Window") == -1)
			{
				return t;
			}
			return GetBaseInterfaceType(t.BaseType);
		}

		/// <summary>
		/// Builds a script that declares a global variable named after wID, plus a function
		/// init&lt;wID&gt; that assigns it a new IWindow built from every setting. The arguments
		/// are positional, so adding or reordering one must be matched by the client constructor.
		/// String values go through JsEncode, while numbers and booleans are written as bare
		/// literals.
		/// </summary>
		private string initScript(string wID) {
			StringBuilder _bdr = new StringBuilder();
			_bdr.Append("<script type='text/javascript' >");
			// With ID "Window1" this produces "var Window1;function initWindow1(){...}". The ID is
			// used unencoded as a JavaScript identifier.
			_bdr.AppendFormat("var {0};", wID);

			_bdr.AppendFormat("function init{0}()",wID);
			_bdr.Append("{");
			_bdr.Append("try");
			_bdr.Append("{");
			_bdr.AppendFormat("{0} = new IWindow(",wID);
			_bdr.AppendFormat("'{0}'",wID);
			_bdr.Append(",");
			_bdr.AppendFormat("'{0}'",JsEncode(StyleRootFolder));
			_bdr.Append(",");
			// An empty Style is sent as 'default'.
			_bdr.AppendFormat("'{0}'",(Style!="")?JsEncode(Style):"default");
			_bdr.Append(",");
			_bdr.AppendFormat("'{0}'",JsEncode(RelativeElementID));		
			_bdr.Append(",");
			_bdr.AppendFormat("'{0}'",wID + "_container");
			_bdr.Append(",");
			_bdr.AppendFormat("'{0}'",wID + "_content");
			_bdr.Append(",");
			_bdr.AppendFormat("'{0}'",InitialMode.ToString().ToLower());
			_bdr.Append(",");
			_bdr.AppendFormat("'{0}'",JsEncode(Title));
			_bdr.Append(",");
			_bdr.AppendFormat("'{0}'",JsEncode(IconPath));
			_bdr.Append(",");
			// A null Url becomes the bare literal null, so the client can tell it apart from an
			// empty string.
			if (Url!=null) _bdr.AppendFormat("'{0}'",JsEncode(Url)); else _bdr.Append("null");
			_bdr.Append(",");
			// Sent as the enum name, e.g. 'HIDDEN', not the auto/no/yes mapping used for the
			// iframe attribute.
			_bdr.AppendFormat("'{0}'",Overflow);
			_bdr.Append(",");
			_bdr.AppendFormat("'{0}'",JsEncode(Status));
			_bdr.Append(",");
			_bdr.AppendFormat("{0}",Left);
			_bdr.Append(",");
			_bdr.AppendFormat("{0}",Top);
			_bdr.Append(",");
			_bdr.AppendFormat("{0}",Width);
			_bdr.Append(",");
			_bdr.AppendFormat("{0}",Height);
			_bdr.Append(",");
			_bdr.AppendFormat("{0}",MinWidth);
			_bdr.Append(",");
			_bdr.AppendFormat("{0}",MinHeight);
			_bdr.Append(",");
			_bdr.AppendFormat("{0}",Opacity);
			_bdr.Append(",");
			_bdr.AppendFormat("{0}",PageOpacity);
			_bdr.Append(",");			
			// bool.ToString gives "True" or "False", so lower-casing turns them into JavaScript
			// true and false.
			_bdr.AppendFormat("{0}",VisibleOnLoad.ToString().ToLower());
			_bdr.Append(",");
			_bdr.AppendFormat("{0}",IsDraggable.ToString().ToLower());
			_bdr.Append(",");	
			_bdr.AppendFormat("{0}",IsResizable.ToString().ToLower());
			_bdr.Append(",");
			_bdr.AppendFormat("{0}",IsModal.ToString().ToLower());
			_bdr.Append(",");
			_bdr.AppendFormat("{0}",ShowCloseButton.ToString().ToLower());
			_bdr.Append(",");
			_bdr.AppendFormat("{0}",ShowMinimizeButton.ToString().ToLower());
			_bdr.Append(",");
			_bdr.AppendFormat("{0}",ShowMaximizeButton.ToString().ToLower());
			_bdr.Append(",");
			_bdr.AppendFormat("{0}",ShowStatusBar.ToString().ToLower());
			_bdr.Append(",");
			// Each client event string is inserted unencoded as the body of an anonymous function,
			// so it must be valid script on its own; an empty string gives function(){}.
			_bdr.AppendFormat("{0}","function(){" + OnClientInit + "}");
			_bdr.Append(",");
			_bdr.AppendFormat("{0}","function(){" + OnClientPreOpen + "}");
			_bdr.Append(",");
			_bdr.AppendFormat("{0}","function(){" + OnClientOpen + "}");
			_bdr.Append(",");
			_bdr.AppendFormat("{0}","function(){" + OnClientDrag + "}");
			_bdr.Append(",");
			_bdr.AppendFormat("{0}","function(){" + OnClientResize + "}");
			_bdr.Append(",");
			_bdr.AppendFormat("{0}","function(){" + OnClientPreClose + "}");
			_bdr.Append(",");
			_bdr.AppendFormat("{0}","function(){" + OnClientClose + "}");
			_bdr.Append(");");
			_bdr.Append("}");
			_bdr.Append("catch(e)");
			_bdr.Append("{");
			// With DebugMode off, a failure while constructing the window is swallowed silently.
			if (DebugMode) _bdr.Append("alert('obout Window init:'+e.toString());");
			_bdr.Append("}");
			
			_bdr.Append("}");

			// On an AJAX request or an AJAX page, the init function runs as soon as the script
			// executes. Otherwise it is chained onto window.onload.
			if (myScriptManager.isAjax || CheckAjaxPageInheritance()) {
				_bdr.AppendFormat("init{0}();",wID);
			} else {
				// The previous onload handler is saved in a global such as oldWindow1load and
				// called first. This lets several windows, and any existing handler, all run on
				// load.
				_bdr.AppendFormat("old{0}load = window.onload;",wID);
				_bdr.Append("window.onload=function(evt)");
				_bdr.Append("{");
				_bdr.AppendFormat("if (old{0}load!=null) old{0}load();",wID);	
				_bdr.AppendFormat("init{0}();",wID);
				_bdr.Append("};");
			}
			_bdr.Append("</script> ");

			return _bdr.ToString();
		}

		// Encode a value for use inside a quoted JavaScript string literal
		internal static string JsEncode(string value) {
			// Null becomes an empty string, so a null Title or Status is emitted as ''.
			if (value == null) return "";
			StringBuilder _sb = new StringBuilder(value.Length);
			foreach (char _c in value) {
				switch (_c) {
					case '\\': _sb.Append("\\\\"); break;
					case '\'': _sb.Append("\\'"); break;
					case '"': _sb.Append("\\\""); break;
					case '\n': _sb.Append("\\n"); break;
					case '\r': _sb.Append("\\r"); break;
					// Escaping < and > keeps a value such as "</script>" from closing the
					// surrounding script block. For example, "It's <b>" becomes It\'s \x3Cb\x3E.
					case '<': _sb.Append("\\x3C"); break;
					case '>': _sb.Append("\\x3E"); break;
					// U+2028 and U+2029 are escaped because they end a line inside a JavaScript
					// string literal, just as \n and \r do.
					case '\u2028': _sb.Append("\\u2028"); break;
					case '\u2029': _sb.Append("\\u2029"); break;
					default: _sb.Append(_c); break;
				}
			}
			return _sb.ToString();
		}

// Check PageInheritance		
		private bool CheckAjaxPageInheritance() {
			// Starts from the page's base type and compares each type's full name with
			// DrameTec.oboutAJAXPage, walking up until the chain runs out.
			Type _oPage = Page.GetType().BaseType;
			while (_oPage!=null) {
				if (_oPage.ToString() == "DrameTec.oboutAJAXPage") {
					return true;
				}
				try {
					// Each step creates an instance of the type just to read the base type of its
					// runtime type. Render calls this method several times, so this work repeats
					// on every call.
					_oPage = Activator.CreateInstance(_oPage).GetType().BaseType;
				}
				catch {
					// A type that cannot be instantiated, such as an abstract one or one with no
					// parameterless constructor, ends the search with false.
					return false;
				}
			}
			return false;
		}
		#endregion
	}

	#endregion

	#region Designer
	/// <summary>
	/// Supplies the design-time preview for Window: a title bar, a content area and an optional
	/// status bar, built as table markup from the control's current properties.
	/// </summary>
	internal class WindowDesigner : ControlDesigner {
		public override string GetDesignTimeHtml() {
			StringWriter _strWriter = new StringWriter();
			HtmlTextWriter _textWriter = new HtmlTextWriter(_strWriter);
			
			Window _oWindow = (Window)Component;			
			// The preview is at least 150 by 100. Sizes are written without units, e.g. width:320.
			_strWriter.Write("<table style='background-color:white;border:solid 1px;width:{0};height:{1};'>", 
				(_oWindow.Width>150)? _oWindow.Width:150,(_oWindow.Height>100)? _oWindow.Height:100);

			_strWriter.Write("<tr>");
			_strWriter.Write("<td style='background-color:silver;height:23px;vertical-align:middle;'>");
			_strWriter.Write("<table style='padding:0px;width:100%;height:100%;'>");
			_strWriter.Write("<tr>");

			// The icon cell appears only when IconPath is not empty.
			if (_oWindow.IconPath != "") {
				_strWriter.Write("<td align='left' style='vertical-align:middle;width:20px;'>");
				_strWriter.Write("<img style='width:16px;height:16px;' src='{0}'>", _oWindow.IconPath);
				_strWriter.Write("</td>");
			}

			_strWriter.Write("<td align='left' style='vertical-align:middle;font-family:Tahoma;font-size:8pt;'>");
			// "[title]" and "[status]" stand in for empty values so the bars stay visible.
			_strWriter.Write("<b>{0}&nbsp;</b>", (_oWindow.Title != "") ? _oWindow.Title : "[title]");
			_strWriter.Write("</td>");
			
			_strWriter.Write("<td align='right' style='font-family:Tahoma;font-size:8pt;'>");					
			if(_oWindow.ShowCloseButton) _strWriter.Write("[x]");
			_strWriter.Write("</td>");

			_strWriter.Write("</tr>");
			_strWriter.Write("</table>");
			_strWriter.Write("</td>");					
			_strWriter.Write("</tr>");

			_strWriter.Write("<tr>");
			_strWriter.Write("<td style='padding:0px;vertical-align:top;'>");

			// Content height is the table height minus 23 for the title bar and 23 more when the
			// status bar is shown. For example, Height 240 with a status bar gives 194, and
			// without one gives 217.
			_strWriter.Write("<div style='width:{0};height:{1};overflow:{2};'>" ,     
				(_oWindow.Width>150)? _oWindow.Width:150,
				((_oWindow.Height>100)? _oWindow.Height:100) - 23 - (_oWindow.ShowStatusBar?23:0),
				_oWindow.Overflow);

			// Mirrors Render: a null Url shows the child controls, otherwise the URL is shown as
			// plain text.
			if (_oWindow.Url == null) {
				for (int _i = 0; _i < _oWindow.Controls.Count; _i++) {
					try {
						// _textWriter wraps _strWriter, so each child's HTML lands inline in the
						// preview. A child that throws while rendering is skipped.
						_oWindow.Controls[_i].RenderControl(_textWriter);
					} catch { }
				}
			} else {
				_strWriter.Write(_oWindow.Url);
			}

			_strWriter.Write("</div>");
			_strWriter.Write("</td>");
			_strWriter.Write("</tr>");

			// Adds the 23-pixel status row that the content height above allowed for.
			if (_oWindow.ShowStatusBar) {
				_strWriter.Write("<tr>");
				_strWriter.Write("<td style='background-color:silver;height:23px;vertical-align:middle;font-family:Tahoma;font-size:8pt;'>");
				_strWriter.Write("{0}", (_oWindow.Status != "") ? _oWindow.Status : "[status]");
				_strWriter.Write("</td>");
				_strWriter.Write("</tr>");
			}

			_strWriter.Write("</table>");

			return _strWriter.ToString();
		}

		/// <summary>
		/// Returning false stops the designer from resizing the control by dragging; size comes
		/// only from Width and Height.
		/// </summary>
		public override bool AllowResize {
			get {
				return false;
			}
		}
	}
	#endregion
}
