/*
 * Exercises the Window in headless chromium: placement, a Url shown in an iframe, dragging,
 * resizing, maximizing, closing and reopening, and keeping state across a full postback and across
 * an UpdatePanel refresh. Every test starts by loading its page through the shared Host and checks
 * exact pixel positions and sizes. Drag sends one press, move and release chain, so each move
 * lands the frame by the exact offset.
 */
using OpenQA.Selenium;
using OpenQA.Selenium.Interactions;
using Xunit;

namespace DrameTec.Window.Tests
{
    /// <summary>
    /// The Window in the browser, across a postback and an UpdatePanel refresh.
    /// </summary>
    [Collection("host")]
    public class WindowTests
    {
        private readonly Host host;

        public WindowTests(Host host)
        {
            this.host = host;
        }

        /// <summary>
        /// Presses on the handle, moves by x and y, and releases, all in one Actions chain.
        /// </summary>
        private void Drag(IWebElement handle, int x, int y)
        {
            new Actions(host.Browser).ClickAndHold(handle).MoveByOffset(x, y).Release().Perform();
        }

        [Fact]
        public void WindowOpensAtItsPlaceRelativeToTheElement()
        {
            host.Open("Windows.aspx");
            IWebElement frame = host.Frame("win1");
            // Location is in page pixels, so these values include the offset of the element the
            // window is placed against.
            Assert.Equal(new System.Drawing.Point(120, 90), frame.Location);
            Assert.Equal(new System.Drawing.Size(300, 200), frame.Size);
            Assert.Equal("First", frame.FindElement(By.ClassName("wdTitle")).Text);
            Assert.Equal("Ready", frame.FindElement(By.ClassName("wdStatus")).Text);
            Assert.Equal("First content", frame.FindElement(By.Id("firstText")).Text);
            Assert.Equal("auto", frame.FindElement(By.ClassName("wdBody")).GetCssValue("overflow"));
        }

        [Fact]
        public void UrlWindowShowsThePageInItsFrame()
        {
            var browser = host.Open("Windows.aspx");
            // A window with a Url shows it in an iframe named <id>_ct inside the frame.
            IWebElement page = host.Frame("win2").FindElement(By.Id("win2_ct"));
            Assert.True(page.Displayed);
            Assert.Equal("yes", page.GetAttribute("scrolling"));
            browser.SwitchTo().Frame(page);
            Assert.Equal("Inner page", browser.FindElement(By.Id("inner")).Text);
            // Returns to the top document so the shared browser is not left inside the iframe.
            browser.SwitchTo().DefaultContent();
        }

        [Fact]
        public void WindowDragsResizesMaximizesClosesAndOpens()
        {
            host.Open("Windows.aspx");
            IWebElement frame = host.Frame("win1");
            Drag(frame.FindElement(By.ClassName("wdTitleBar")), 40, 30);
            // From 120,90 the drag of 40 and 30 puts the frame at 160,120.
            Assert.Equal(new System.Drawing.Point(160, 120), frame.Location);
            Drag(frame.FindElement(By.ClassName("wdGrip")), -300, -300);
            // Shrinking 300 by 200 by 300 in each direction would go below zero; the frame stops
            // at 200 by 150.
            Assert.Equal(new System.Drawing.Size(200, 150), frame.Size);

            frame.FindElement(By.ClassName("wdMax")).Click();
            Assert.Equal(new System.Drawing.Point(0, 0), frame.Location);
            // Maximized, the frame sits at the origin and fills the client width; the script's
            // Int64 result needs the long cast on Width.
            Assert.Equal(host.Script("return document.documentElement.clientWidth;"), (long)frame.Size.Width);
            frame.FindElement(By.ClassName("wdMax")).Click();
            // A second click restores the place and size the window had before maximizing.
            Assert.Equal(new System.Drawing.Point(160, 120), frame.Location);
            Assert.Equal(new System.Drawing.Size(200, 150), frame.Size);

            frame.FindElement(By.ClassName("wdClose")).Click();
            Assert.False(frame.Displayed);
            host.Script("win1.Open();");
            Assert.True(frame.Displayed);
            // A single drag can log drag or resize several times, hence the repeated groups; the
            // opening preopen,open comes from the window opening on load.
            Assert.Matches("^preopen,open,(drag,)+(resize,)+preclose,close,preopen,open$", (string)host.Script("return log.join();"));
        }

        [Fact]
        public void PostBackKeepsTheWindowsAsLeft()
        {
            var browser = host.Open("Windows.aspx");
            Drag(host.Frame("win1").FindElement(By.ClassName("wdTitleBar")), 40, 30);
            // After moving to 160,120 the frame is 300 by 200, so growing by 50 and 20 gives the
            // 350 by 220 checked after the postback.
            Drag(host.Frame("win1").FindElement(By.ClassName("wdGrip")), 50, 20);
            host.Frame("win2").FindElement(By.ClassName("wdClose")).Click();
            IWebElement submit = browser.FindElement(By.Id("submit"));
            submit.Click();
            // The posted page is read only once the old one is gone.
            new OpenQA.Selenium.Support.UI.WebDriverWait(browser, System.TimeSpan.FromSeconds(10)).Until(b => { try { return !submit.Enabled; } catch (StaleElementReferenceException) { return true; } });

            // The field holds 60 while the frame shows at x 160, so the stored left is 100 less
            // than the page position.
            Assert.Equal("60", browser.FindElement(By.Id("h_win1_left")).GetAttribute("value"));
            Assert.Equal(new System.Drawing.Point(160, 120), host.Frame("win1").Location);
            Assert.Equal(new System.Drawing.Size(350, 220), host.Frame("win1").Size);
            // A window closed before submitting stays closed on the reloaded page.
            Assert.False(host.Frame("win2").Displayed);
        }

        [Fact]
        public void AsyncPostBackLeavesOneWorkingWindowInThePanel()
        {
            var browser = host.Open("Ajax.aspx");
            // The frame's text before the refresh; a change in it shows the panel's new content
            // has arrived.
            string before = host.Frame("ajaxWin").Text;
            browser.FindElement(By.Id("refresh")).Click();
            var refreshed = new OpenQA.Selenium.Support.UI.WebDriverWait(browser, System.TimeSpan.FromSeconds(10));
            // The panel replaces its elements during the refresh, so stale lookups are retried
            // instead of failing the wait.
            refreshed.IgnoreExceptionTypes(typeof(StaleElementReferenceException));
            refreshed.Until(b => host.Frame("ajaxWin").Text != before);

            // Exactly one frame inside the refreshed container, so the refresh leaves no leftover
            // copy of the window.
            Assert.Single(browser.FindElements(By.CssSelector("#UpdatePanel1 #ajaxWin_container .wdFrame")));
            IWebElement frame = host.Frame("ajaxWin");
            Assert.True(frame.Displayed);
            Drag(frame.FindElement(By.ClassName("wdTitleBar")), 30, 20);
            // The drag of 30 and 20 lands at 80,100, so the refreshed window still responds to its
            // title bar.
            Assert.Equal(new System.Drawing.Point(80, 100), frame.Location);
            Assert.Equal(0L, host.Script("return errors.length;"));
        }
    }
}
