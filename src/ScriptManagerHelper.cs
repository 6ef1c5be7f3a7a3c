using System.Web.UI;

[assembly: WebResource("DrameTec.Window.resources.scripts.windowcore.js", "text/javascript")]
[assembly: WebResource("DrameTec.Window.resources.scripts.dialog.js", "text/javascript")]
[assembly: WebResource("DrameTec.Window.resources.scripts.iwindow.js", "text/javascript")]
[assembly: WebResource("DrameTec.Window.resources.scripts.builtinwindow.js", "text/javascript")]

namespace DrameTec.Window
{
    /// <summary>
    /// Sends the controls' startup scripts through the page's ScriptManager when it has one, so
    /// they reach an UpdatePanel's partial update, and through ClientScript otherwise. Both
    /// controls register under this one type, so a script file keyed by its URL goes out once.
    /// </summary>
    class ScriptManagerHelper
    {
        private ScriptManager scriptManager;

        public ScriptManagerHelper(Control control)
        {
            scriptManager = ScriptManager.GetCurrent(control.Page);
        }

        /// <summary>
        /// True when the page has a ScriptManager.
        /// </summary>
        public bool isAjax
        {
            get
            {
                return scriptManager != null;
            }
        }

        /// <summary>
        /// True while the page's ScriptManager serves an async postback.
        /// </summary>
        public bool IsInAsyncCallback
        {
            get
            {
                return isAjax && scriptManager.IsInAsyncPostBack;
            }
        }

        public void RegisterStartupScript(Control control, string key, string script, bool addScriptTags)
        {
            if (isAjax)
                ScriptManager.RegisterStartupScript(control, typeof(ScriptManagerHelper), key, script, addScriptTags);
            else
                control.Page.ClientScript.RegisterStartupScript(typeof(ScriptManagerHelper), key, script, addScriptTags);
        }
    }
}
