/*
 * Test helpers that run all WinForms work on one background STA thread fed by a queue. Test
 * parallelisation is off, since every test shares this thread and conf.ini. Run blocks until a
 * test body has finished on that thread, closes modal windows left open too long, and rethrows the
 * body's exception. Inside a body, PumpUntil keeps messages flowing while waiting, All, Find and
 * Has search control trees by text, and Answer and CatchMessage deal with dialogs from timers
 * ticking inside modal loops. TestServer serves in-memory files over HTTP on a free loopback port
 * and writes conf.ini to point the launcher at it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalriVan.Tests
{
    /// <summary>Drives the forms as a user would: its own UI thread, pumped messages, dialogs answered.</summary>
    internal static class Ui
    {
        public static string ConfPath => Path.Combine(LauncherConfig.GetLauncherBasePath(), "conf.ini");

        /// <summary>
        /// One STA thread with the WinForms context runs every test's forms, as Program.Main's
        /// thread runs the program's.
        /// </summary>
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();

        /// <summary>
        /// Starts the thread on first use of Ui; its loop runs queued bodies one at a time.
        /// IsBackground lets the process exit while it waits, and the WinForms context makes awaits
        /// inside the forms resume on this thread.
        /// </summary>
        static Ui()
        {
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (Action action in Work.GetConsumingEnumerable()) action();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Queues the body and waits for it on the calling thread; the form thread's exception is
        /// captured and rethrown here.
        /// </summary>
        public static void Run(Action body)
        {
            Exception error = null;
            string leftOpen = null;
            var done = new ManualResetEventSlim();
            Work.Add(() =>
            {
                // A modal window that no test answers would block every later test: after 30 s
                // it is described and closed, and this test fails.
                var started = Stopwatch.StartNew();
                var watchdog = new System.Windows.Forms.Timer { Interval = 200 };
                watchdog.Tick += (_, _) =>
                {
                    // Ticks every 200 ms but acts only after 30 s; closing a modal window ends its
                    // ShowDialog so the body can go on.
                    if (started.Elapsed < TimeSpan.FromSeconds(30)) return;
                    var modal = Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList();
                    // Appends, so windows closed on several ticks are all reported.
                    leftOpen = (leftOpen ?? "") + string.Join(", ", modal.Select(f => f.GetType().Name + " " + TextOf(f)));
                    modal.ForEach(f => f.Close());
                };
                watchdog.Start();
                try { body(); }
                catch (Exception ex) { error = ex; }
                finally
                {
                    watchdog.Dispose();
                    // Disposes every form the body left, so the next test starts with no open
                    // windows.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
                    done.Set();
                }
            });
            // Waits up to 120 s; the left-open check comes before the body's own error, which is
            // rethrown with its original stack trace.
            if (!done.Wait(TimeSpan.FromSeconds(120))) throw new TimeoutException("The test's forms never returned.");
            if (!string.IsNullOrEmpty(leftOpen)) throw new TimeoutException("Left open: " + leftOpen);
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>A form's text; Mono's message box keeps its message in msgbox_text.</summary>
        private static string TextOf(Form form)
        {
            var field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return field != null ? (string)field.GetValue(form) : form.Text;
        }

        /// <summary>
        /// Waits by pumping messages, so timers, awaits and Invoke calls still run on this thread;
        /// gives up after 20 s.
        /// </summary>
        public static void PumpUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(20)) throw new TimeoutException("The form never reached the expected state.");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Depth-first, each parent before its children; the root itself is not returned.
        /// </summary>
        public static IEnumerable<Control> All(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child)) yield return grandChild;
            }
        }

        public static T Find<T>(Control root, string text) where T : Control
        {
            // Throws when no control of that type has exactly that text.
            return All(root).OfType<T>().First(c => c.Text == text);
        }

        public static bool Has<T>(Control root, string text) where T : Control
        {
            return All(root).OfType<T>().Any(c => c.Text == text);
        }

        /// <summary>Answers the next open form that matches, from a timer that ticks in its modal loop.</summary>
        public static void Answer(Func<Form, bool> match, Action<Form> answer)
        {
            // The timer ticks in whatever message loop is running, a ShowDialog's included; it is
            // disposed before the answer runs, so it handles one form only.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (_, _) =>
            {
                // OpenForms is copied first because the match and the answer may open or close
                // forms.
                Form form = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.Visible && match(f));
                if (form == null) return;
                timer.Dispose();
                answer(form);
            };
            timer.Start();
        }

        /// <summary>Closes the next message box; the result gives its text once it has shown.</summary>
        public static Func<string> CatchMessage()
        {
            string text = null;
            Answer(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                text = TextOf(f);
                f.Close();
            });
            return () => text;
        }

        /// <summary>
        /// Example: "Error: {0}" gives "Error: ".
        /// </summary>
        public static string Before(string template) => template.Split('{')[0];

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "galrivan-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    /// <summary>Serves files from memory over HTTP on 127.0.0.1; any other path answers 404.</summary>
    internal sealed class TestServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        public string Url { get; }

        public TestServer()
        {
            // Binding port 0 lets the system pick a free port, which is released at once for the
            // HttpListener to use.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Add(string path, string text)
        {
            lock (_files) _files[path] = Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// Serves a games list of one game per base_folder, its files under Url + base_folder, and
        /// writes a conf.ini whose GamesUrl points at it.
        /// </summary>
        public void AddGames(params string[] folders)
        {
            // Example: AddGames("shard") serves one object with game_name "Game shard",
            // base_folder "shard", base_url Url + "shard/" and executable "game.sh".
            Add("/games.json", "[" + string.Join(",", folders.Select(f =>
                "{\"game_name\":\"Game " + f + "\",\"base_folder\":\"" + f + "\",\"base_url\":\"" + Url + f + "/\",\"executable\":\"game.sh\"}")) + "]");
            // Replaces conf.ini with the current language and the list URL, so any stored game
            // paths are dropped.
            File.WriteAllText(Ui.ConfPath, "[General]\r\nLanguage=" + Lang.CurrentLanguage + "\r\nGamesUrl=" + Url + "games.json\r\n");
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once the listener is closed, which ends this thread.
                try { context = _listener.GetContext(); }
                catch { return; }
                byte[] body;
                // The request path is unescaped before the lookup, so keys are added in plain form
                // such as "/shard/files.xml".
                lock (_files) _files.TryGetValue(Uri.UnescapeDataString(context.Request.Url.AbsolutePath), out body);
                context.Response.StatusCode = body == null ? 404 : 200;
                if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
            File.Delete(Ui.ConfPath);
        }
    }
}
