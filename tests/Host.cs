/*
 * Builds a throwaway copy of the example site in the temp folder, starts fastcgi-mono-server4 and
 * nginx on it, and waits until Default.aspx answers before any test runs. xunit creates one Host
 * for the "host" collection through HostCollection and disposes it after the collection's last
 * test, so all test classes share one server and one browser. The browser starts lazily on first
 * use; Open, Script and Frame go through it, while Get and PostBack talk HTTP directly through
 * HttpClient.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using Xunit;

namespace DrameTec.Window.Tests
{
    /// <summary>
    /// Serves the example site, with the pages under tests/pages and the freshly built DLL in its
    /// bin/, through nginx and fastcgi-mono-server4 on free loopback ports, and opens it in
    /// headless chromium. All test classes share one host.
    /// </summary>
    public class Host : IDisposable
    {
        /// <summary>
        /// The temp folder the site runs from, deleted in Dispose after both servers have stopped.
        /// </summary>
        private readonly string site;
        /// <summary>
        /// Kept so Dispose can kill it; nginx is not kept because it is stopped by its own -s stop
        /// signal.
        /// </summary>
        private readonly Process fastcgi;
        private ChromeDriver browser;
        public readonly string Root;
        /// <summary>
        /// A request that takes longer than two minutes fails, and through .Result the failure
        /// surfaces as an exception in the calling test.
        /// </summary>
        public readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromMinutes(2) };

        public Host()
        {
            // Walks up from the test binary folder until a parent holds an example folder; if none
            // does, repo becomes null and Path.Combine throws.
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(repo, "example"))) repo = Path.GetDirectoryName(repo);
            site = Path.Combine(Path.GetTempPath(), "dtwindow-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(repo, "example"), site);
            // Test pages are copied over the example; File.Copy does not overwrite, so a file name
            // present in both throws an IOException.
            Copy(Path.Combine(repo, "tests", "pages"), site);
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            Directory.CreateDirectory(Path.Combine(site, "tmp"));
            // The site's bin gets the DLL that holds the Dialog type the tests compile against, so
            // the server runs the freshly built library.
            File.Copy(typeof(Dialog).Assembly.Location, Path.Combine(site, "bin", "DrameTec.Window.dll"));

            int web = FreePort(), fcgi = FreePort();
            string conf = Path.Combine(site, "nginx.conf");
            // Rewrites the two loopback addresses in the copied nginx.conf to the chosen ports,
            // the first for the browser and HTTP client, the second for the fastcgi server.
            File.WriteAllText(conf, File.ReadAllText(conf).Replace("127.0.0.1:8080", "127.0.0.1:" + web).Replace("127.0.0.1:9000", "127.0.0.1:" + fcgi));
            // --applications=/:. maps the root URL to the working directory, which Run sets to the
            // site folder.
            fastcgi = Run("fastcgi-mono-server4", "--applications=/:. --socket=tcp:127.0.0.1:" + fcgi);
            Run("nginx", "-p . -c nginx.conf -e stderr");
            Root = "http://127.0.0.1:" + web + "/";

            // Polls Default.aspx once a second; the filter lets attempts 0 to 119 fail quietly, so
            // the 121st failure propagates and the constructor throws.
            for (int i = 0; ; i++)
            {
                try
                {
                    Get("Default.aspx");
                    break;
                }
                catch (Exception) when (i < 120)
                {
                    Thread.Sleep(1000);
                }
            }
        }

        public ChromeDriver Browser
        {
            get
            {
                if (browser == null)
                {
                    var options = new ChromeOptions { BinaryLocation = "/usr/bin/chromium" };
                    // The fixed 1000 by 700 window gives the viewport that the tests' pixel
                    // positions and centring depend on.
                    options.AddArguments("--headless", "--no-sandbox", "--disable-gpu", "--disable-background-networking", "--window-size=1000,700");
                    browser = new ChromeDriver(ChromeDriverService.CreateDefaultService("/usr/bin", "chromedriver"), options);
                    // FindElement retries for up to three seconds before throwing, which covers
                    // elements the page's scripts build after load.
                    browser.Manage().Timeouts().ImplicitWait = TimeSpan.FromSeconds(3);
                }
                return browser;
            }
        }

        /// <summary>
        /// Opens a page in the browser and checks that its scripts raised no error.
        /// </summary>
        public ChromeDriver Open(string page)
        {
            Browser.Navigate().GoToUrl(Root + page);
            // Numbers come back from ExecuteScript as Int64, hence 0L; a page with no errors array
            // counts as having none.
            Assert.Equal(0L, Script("return (window.errors || []).length;"));
            return browser;
        }

        public object Script(string script)
        {
            return Browser.ExecuteScript(script);
        }

        /// <summary>
        /// The frame that a control's browser object built inside its container.
        /// </summary>
        public IWebElement Frame(string id)
        {
            // The id goes into a CSS selector as is, so it must be a valid CSS identifier.
            return Browser.FindElement(By.CssSelector("#" + id + "_container .wdFrame"));
        }

        public string Get(string page)
        {
            HttpResponseMessage response = Http.GetAsync(Root + page).Result;
            response.EnsureSuccessStatusCode();
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Posts a page back with the hidden fields it rendered, changed by fields.
        /// </summary>
        public string PostBack(string page, Dictionary<string, string> fields, string header = null)
        {
            var form = new Dictionary<string, string>();
            // The pattern needs the attribute order type, name, id, value in which the page writes
            // its hidden fields; values are HTML-decoded here because FormUrlEncodedContent
            // encodes them again.
            foreach (Match m in Regex.Matches(Get(page), "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            // Entries in fields replace the rendered values or add new ones, so a test can send
            // both hidden state and ordinary form fields.
            foreach (var field in fields) form[field.Key] = field.Value;
            var request = new HttpRequestMessage(HttpMethod.Post, Root + page) { Content = new FormUrlEncodedContent(form) };
            // The X-MicrosoftAjax header, together with __ASYNCPOST in the form, makes
            // ScriptManager answer with a partial-update delta instead of a full page.
            if (header != null) request.Headers.Add("X-MicrosoftAjax", header);
            HttpResponseMessage response = Http.SendAsync(request).Result;
            response.EnsureSuccessStatusCode();
            return response.Content.ReadAsStringAsync().Result;
        }

        public void Dispose()
        {
            // Order matters: the browser and both servers stop first, since the site folder cannot
            // be removed while processes still use it.
            if (browser != null) browser.Quit();
            Run("nginx", "-p . -c nginx.conf -e stderr -s stop").WaitForExit();
            fastcgi.Kill();
            fastcgi.WaitForExit();
            Directory.Delete(site, true);
        }

        private Process Run(string program, string arguments)
        {
            // UseShellExecute false lets WorkingDirectory apply, which the relative "-p ." and
            // "--applications=/:." arguments rely on.
            return Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, WorkingDirectory = site });
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free port, read back from LocalEndpoint after Start.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Copies a folder tree recursively, skipping folders named bin or tmp at every level, so
        /// the example's own build output never reaches the site and the constructor adds fresh,
        /// empty ones.
        /// </summary>
        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                if (Path.GetFileName(dir) != "bin" && Path.GetFileName(dir) != "tmp")
                    Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }

    /// <summary>
    /// Ties the "host" collection name to Host, so xunit builds one instance for every class marked
    /// with that collection.
    /// </summary>
    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<Host>
    {
    }
}
