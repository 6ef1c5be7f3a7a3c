/*
 * Checks what the controls render and serve using plain HTTP through Host.Get and Host.PostBack,
 * with no browser. Each test matches exact fragments of markup and constructor calls, so a change
 * in quoting, spacing or argument order breaks them. The tests cover the full page, a postback
 * that changes hidden state, an async UpdatePanel postback, a page without a server form, and a
 * window without an id.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace DrameTec.Window.Tests
{
    /// <summary>
    /// What the controls render and serve, through HTTP as a browser sends it.
    /// </summary>
    [Collection("host")]
    public class ServerTests
    {
        private readonly Host host;

        public ServerTests(Host host)
        {
            this.host = host;
        }

        [Fact]
        public void ExamplePageRendersBothControlsAndServesTheirScripts()
        {
            string html = host.Get("Default.aspx");
            // Each control renders a container whose content div starts hidden, both named from
            // the control's id.
            Assert.Contains("<div id='dlg1_container'><div id='dlg1_content' style='display:none;'>", html);
            Assert.Contains("<div id='win1_container'><div id='win1_content' style='display:none;'>", html);
            // The Window's state travels in hidden fields named h_<id>_<property>; left starts at
            // 40 on this page.
            Assert.Contains("name=\"h_win1_left\" id=\"h_win1_left\" value=\"40\"", html);
            // The apostrophe in the title comes out escaped as \' inside the single-quoted
            // JavaScript string.
            Assert.Contains("dlg1 = new Dialog('dlg1','/wdstyles/window','default','dlg1_container','dlg1_content','Don\\'t leave yet',", html);
            Assert.Contains("win1 = new IWindow('win1','/wdstyles/window','default',", html);
            Assert.Contains("<link rel='StyleSheet' media='all' type='text/css' href='/wdstyles/window/default/default.css'>", html);

            var scripts = new List<string>();
            // The script URLs are HTML-encoded in the src attribute, so &amp; is turned back into
            // & before fetching; Get throws on any failing status.
            foreach (Match m in Regex.Matches(html, "src=\"/(WebResource.axd[^\"]*)\""))
                scripts.Add(host.Get(m.Groups[1].Value.Replace("&amp;", "&")));
            // One response for each of the four embedded scripts the library registers.
            Assert.Equal(4, scripts.Count);
            string all = string.Join("\n", scripts);
            foreach (string definition in new[] { "window.oWindowManager =", "function Dialog(", "function IWindow(", "function winalert(" })
                Assert.Contains(definition, all);
        }

        [Fact]
        public void PostedWindowStateComesBackRendered()
        {
            // Posts a new value for every h_win1_ field, so each piece of state can be traced into
            // the rendered constructor call.
            string html = host.PostBack("Default.aspx", new Dictionary<string, string>
            {
                { "h_win1_mode", "maximize" }, { "h_win1_left", "123" }, { "h_win1_top", "45" },
                { "h_win1_width", "50" }, { "h_win1_height", "300" }, { "h_win1_visible", "0" },
                { "h_win1_title", "Moved" }, { "h_win1_status", "Saved" }, { "h_win1_zIndex", "777" }
            });
            // The expected call shows the posted mode, title, status, left and top passed straight
            // through, a posted width of 50 coming back as 200, height 300 kept, and visible 0
            // rendered as false.
            Assert.Contains("new IWindow('win1','/wdstyles/window','default','','win1_container','win1_content','maximize','Moved','',null,'HIDDEN','Saved',123,45,200,300,200,120,100,25,false,", html);
            // The posted z-index comes back in its hidden field rather than in the constructor
            // call.
            Assert.Contains("name=\"h_win1_zIndex\" id=\"h_win1_zIndex\" value=\"777\"", html);
        }

        [Fact]
        public void AjaxPageInitsAtOnceAndAsyncPostBackSendsOnlyMarkupAndInit()
        {
            // With a ScriptManager the init calls go out as startup scripts that run at once, and
            // the page has no window.onload hook; the two expected strings differ in spacing and
            // must match exactly.
            string html = host.Get("Ajax.aspx");
            Assert.Contains("initajaxWin();</script>", html);
            Assert.Contains("initajaxDlg(); </script>", html);
            Assert.DoesNotContain("window.onload", html);

            // ScriptManager1 carries the panel and the button that triggered the postback, here
            // UpdatePanel1 and refresh.
            string delta = host.PostBack("Ajax.aspx", new Dictionary<string, string>
            {
                { "ScriptManager1", "UpdatePanel1|refresh" }, { "__ASYNCPOST", "true" }, { "refresh", "Refresh" }
            }, "Delta=true");
            Assert.Contains("<div id='ajaxWin_container'>", delta);
            Assert.Contains("ajaxWin = new IWindow(", delta);
            Assert.Contains("ajaxDlg = new Dialog(", delta);
            // The delta rebuilds the controls' markup and init calls but repeats neither the
            // stylesheet nor any script file.
            Assert.DoesNotContain("default.css", delta);
            Assert.DoesNotContain("default.js", delta);
            Assert.DoesNotContain("WebResource.axd", delta);
        }

        [Fact]
        public void PageWithoutServerFormWritesScriptsInline()
        {
            string html = host.Get("NoForm.aspx");
            // Without a server form the four script tags are written into the page itself, and
            // ahead of the first container.
            Assert.Equal(4, Regex.Matches(html, "<script type=\"text/javascript\" src=\"/WebResource.axd").Count);
            Assert.True(html.IndexOf("src=\"/WebResource.axd") < html.IndexOf("<div id='plainDlg_container'>"));
            Assert.Contains("plainWin = new IWindow(", html);
        }

        [Fact]
        public void WindowWithoutIdWritesNoContainerFieldsOrInit()
        {
            string html = host.Get("NoId.aspx");
            // A window without an id renders no container, no hidden state fields and no
            // constructor call.
            Assert.DoesNotContain("_container", html);
            Assert.DoesNotContain("name=\"h_", html);
            Assert.DoesNotContain("new IWindow(", html);
        }
    }
}
