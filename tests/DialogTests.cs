/*
 * Drives the Dialog and the client-side alert in headless chromium through the shared Host, with
 * each test first loading its page so nothing carries over from earlier tests. The tests find a
 * control's frame with Host.Frame, run code in the page with Host.Script, and read a log array the
 * test page fills as the dialog's handlers fire, so a test can check both the visible result and
 * the order in which handlers ran. Sizes and the centring check depend on the 1000 by 700 window
 * that Host gives the browser.
 */
using System;
using OpenQA.Selenium;
using OpenQA.Selenium.Interactions;
using Xunit;

namespace DrameTec.Window.Tests
{
    /// <summary>
    /// The Dialog and the client-side alerts in the browser.
    /// </summary>
    [Collection("host")]
    public class DialogTests
    {
        /// <summary>
        /// The one Host that xunit shares across the "host" collection; tests here never run
        /// alongside other classes in that collection.
        /// </summary>
        private readonly Host host;

        public DialogTests(Host host)
        {
            this.host = host;
        }

        [Fact]
        public void DialogShowsOnLoadCentredOverTheCover()
        {
            var browser = host.Open("Dialogs.aspx");
            IWebElement frame = host.Frame("dlg1");
            Assert.True(frame.Displayed);
            Assert.Equal("Don't panic", frame.FindElement(By.ClassName("wdTitle")).Text);
            Assert.Equal("Hello", frame.FindElement(By.Id("dlg1Text")).Text);
            Assert.True(frame.FindElement(By.ClassName("wdClose")).Displayed);
            Assert.Equal(300, frame.Size.Width);
            Assert.Equal("0.9", frame.GetCssValue("opacity"));
            Assert.Equal("500", frame.GetCssValue("z-index"));
            // ExecuteScript returns a JavaScript array as a ReadOnlyCollection of objects holding
            // Int64 values, hence Convert.ToInt32 on each item.
            var view = (System.Collections.ObjectModel.ReadOnlyCollection<object>)host.Script("return [document.documentElement.clientWidth, document.documentElement.clientHeight];");
            // The frame's centre must sit within one pixel of the viewport's centre. For example,
            // a 300 wide frame at X 350 in a 1000 wide view gives 350 + 150 - 500 = 0. Integer
            // halving of odd sizes is why one pixel is allowed either way.
            Assert.InRange(frame.Location.X + frame.Size.Width / 2 - Convert.ToInt32(view[0]) / 2, -1, 1);
            Assert.InRange(frame.Location.Y + frame.Size.Height / 2 - Convert.ToInt32(view[1]) / 2, -1, 1);
            IWebElement cover = browser.FindElement(By.CssSelector("#dlg1_container .wdCover"));
            Assert.True(cover.Displayed);
            Assert.Equal("0.4", cover.GetCssValue("opacity"));
        }

        [Fact]
        public void OpenAndCloseRunTheHandlersInOrder()
        {
            host.Open("Dialogs.aspx");
            // The log expects init once, then preopen and open from the dialog opening on load,
            // then preclose and close from this click, then preopen and open again from the
            // scripted Open.
            host.Frame("dlg1").FindElement(By.ClassName("wdClose")).Click();
            Assert.False(host.Frame("dlg1").Displayed);
            host.Script("dlg1.Open();");
            Assert.True(host.Frame("dlg1").Displayed);
            Assert.Equal("init,preopen,open,preclose,close,preopen,open", host.Script("return log.join();"));

            // With the page's keepOpen flag set, the assertions expect preclose to run and the
            // close to stop there, so the dialog stays shown and no close entry follows.
            host.Script("keepOpen = true;");
            host.Frame("dlg1").FindElement(By.ClassName("wdClose")).Click();
            Assert.True(host.Frame("dlg1").Displayed);
            Assert.EndsWith("open,preclose", (string)host.Script("return log.join();"));
        }

        [Fact]
        public void TitleBarDragsOnlyADraggableDialog()
        {
            var browser = host.Open("Dialogs.aspx");
            var before = host.Frame("dlg1").Location;
            new Actions(browser).ClickAndHold(host.Frame("dlg1").FindElement(By.ClassName("wdTitleBar"))).MoveByOffset(60, 40).Release().Perform();
            // A draggable dialog moves by exactly the mouse offset, 60 across and 40 down.
            Assert.Equal(before.X + 60, host.Frame("dlg1").Location.X);
            Assert.Equal(before.Y + 40, host.Frame("dlg1").Location.Y);
            Assert.Contains("drag", (string)host.Script("return log.join();"));

            // The pinned dialog is dragged the same way; its unchanged Location shows its title
            // bar does not move it.
            host.Script("dlg1.Close(); pinned.Open();");
            before = host.Frame("pinned").Location;
            new Actions(browser).ClickAndHold(host.Frame("pinned").FindElement(By.ClassName("wdTitleBar"))).MoveByOffset(60, 40).Release().Perform();
            Assert.Equal(before, host.Frame("pinned").Location);
        }

        [Fact]
        public void InitErrorAlertsOnlyInDebugMode()
        {
            var browser = host.Browser;
            // Goes to the page directly rather than through Open, because Open runs a script at
            // once and WebDriver refuses scripts while an alert is showing.
            browser.Navigate().GoToUrl(host.Root + "Dialogs.aspx?debug=1");
            IAlert alert = browser.SwitchTo().Alert();
            Assert.Contains("broken init", alert.Text);
            alert.Accept();

            browser.Navigate().GoToUrl(host.Root + "Dialogs.aspx?debug=0");
            // With debug=0 no alert appears, yet dlg1 still shows, so the init error does not stop
            // the dialog opening.
            Assert.Throws<NoAlertPresentException>(() => browser.SwitchTo().Alert());
            Assert.True(host.Frame("dlg1").Displayed);
        }

        [Fact]
        public void WindowAlertShowsAndOkClosesIt()
        {
            var browser = host.Open("Default.aspx");
            // The third argument becomes a class on the message element, which the selector on the
            // next line looks for.
            host.Script("windowalert('Disk full', 'Error', 'error');");
            IWebElement message = browser.FindElement(By.CssSelector(".wdFrame .wdAlertMessage.error"));
            Assert.Equal("Disk full", message.Text);
            Assert.Equal("Error", browser.FindElement(By.CssSelector("#winalert1_container .wdTitle")).Text);
            browser.FindElement(By.ClassName("wdAlertButton")).Click();
            // FindElements waits the full implicit wait of three seconds before returning empty;
            // an empty result means the message was removed from the page, not just hidden.
            Assert.Empty(browser.FindElements(By.ClassName("wdAlertMessage")));

            browser = host.Open("NoId.aspx");
            // On NoId.aspx the alert whose text the page sends before the scripts load must still
            // show once they arrive.
            Assert.Equal("Sent before the scripts", browser.FindElement(By.ClassName("wdAlertMessage")).Text);
        }
    }
}
