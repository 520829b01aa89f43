// The stand-in phone (the host a phone head would be): starts the app on its main thread, does a
// renderer's part (platform-enabled elements, a 360x640 screen, page appearing, alerts, web views)
// and runs the user's lines: screen, tap, type, back, quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using GooDocsOrganizer.DependencyServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// The phone: <see cref="Start"/> it once, then <see cref="Run"/> a line at a time; each returns
    /// what it printed.
    /// </summary>
    public class PhoneHost
    {
        /// <summary>
        /// The screen is always 360 by 640, whereas a real device lays pages out to its own display
        /// size.
        /// </summary>
        static readonly Rectangle Screen = new Rectangle(0, 0, 360, 640);
        readonly HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        readonly List<Alert> alerts = new List<Alert>();
        readonly Dictionary<WebView, (int Load, string Address, string Text)> pages = new Dictionary<WebView, (int, string, string)>();
        readonly HashSet<Element> hooked = new HashSet<Element>();
        PhoneOutput output;
        MainThread main;

        /// <summary>
        /// Gets or sets whether printed lines also go straight to the console (the program's way).
        /// </summary>
        public bool Echo { get; set; }

        public Application App { get; private set; }

        public bool Quit { get; private set; }

        /// <summary>
        /// Makes the device, creates the app (GooDocsOrganizer.App unless <paramref name="create"/> is
        /// given), starts it and shows its main page.
        /// </summary>
        public string Start(Func<Application> create = null)
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("XDG_DATA_HOME")))
            {
                string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, ".local", "share", "goodocs-phone"));
            }
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            output = new PhoneOutput(Echo ? Console.Out : null);
            Console.SetOut(output);
            main = new MainThread();
            main.Error = e =>
            {
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
                Console.Error.WriteLine(e);
            };
            main.Invoke(() =>
            {
                Device.PlatformServices = new PhonePlatformServices(main);
                Device.Info = new PhoneDeviceInfo { CurrentOrientation = DeviceOrientation.Portrait };
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                DependencyService.Register<INativeFunctions, NativeFunctions>();
                Registrar.RegisterAll(new Type[0]);
                Ticker.SetDefault(new PhoneTicker(main));
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => Show(new Alert
                {
                    Kind = "alert", Title = args.Title, Message = args.Message, Buttons = new[] { args.Accept, args.Cancel },
                    Answer = button => args.SetResult(button != null && button == args.Accept),
                }));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => Show(new Alert
                {
                    Kind = "sheet", Title = args.Title, Buttons = new[] { args.Destruction }.Concat(args.Buttons ?? new string[0]).Concat(new[] { args.Cancel }).ToArray(),
                    Answer = button => args.SetResult(button ?? args.Cancel),
                }));

                App = (create ?? (() => new GooDocsOrganizer.App()))();
                App.DescendantAdded += (s, e) => Join(e.Element);
                App.DescendantRemoved += (s, e) =>
                {
                    if (e.Element is VisualElement visual)
                        visual.IsPlatformEnabled = false;
                };
                App.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                        App.MainPage?.SendAppearing();
                };
                JoinAll(App);
                App.SendStart();
                LayOut();
                App.MainPage?.SendAppearing();
            });
            Settle(0);
            return output.Take();
        }

        /// <summary>
        /// Runs one line and waits for the app to settle; returns what was printed meanwhile.
        /// </summary>
        public string Run(string line)
        {
            line = line.Trim();
            int operations = main.Operations;
            main.Invoke(() =>
            {
                Execute(line);
                LayOut();
            });
            Settle(operations);
            return output.Take();
        }

        void Settle(int operations)
        {
            main.WaitIdle(operations, () => { lock (alerts) return alerts.Count > 0; });
            main.Invoke(LayOut);
            main.WaitIdle(main.Operations, () => true, quietMs: 50);
        }

        void Execute(string line)
        {
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "":
                    break;
                case "screen":
                    PrintScreen();
                    break;
                case "tap":
                    if (!TapAlert(rest) && !Ui.Tap(TopPage, rest))
                        Console.WriteLine("tap: nothing shows " + rest);
                    break;
                case "doubletap":
                    if (!Ui.Tap(TopPage, rest) || !Ui.Tap(TopPage, rest))
                        Console.WriteLine("doubletap: nothing shows " + rest);
                    break;
                case "type":
                    if (!Ui.Type(TopPage, rest))
                        Console.WriteLine("type: no field " + rest);
                    break;
                case "back":
                    Back();
                    break;
                case "quit":
                    Quit = true;
                    break;
                default:
                    Console.WriteLine("commands: screen, tap TEXT, doubletap TEXT, type FIELD TEXT, back, quit");
                    break;
            }
        }

        Page TopPage => App.MainPage is NavigationPage navigation ? navigation.CurrentPage : App.MainPage;

        /// <summary>
        /// A renderer's part for an element that joins the tree.
        /// </summary>
        void Join(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            if (!(element is NavigationPage || element is WebView) || !hooked.Add(element))
                return;
            if (element is NavigationPage navigation)
            {
                navigation.Pushed += (s, e) =>
                {
                    var stack = navigation.Navigation.NavigationStack;
                    if (stack.Count > 1)
                        stack[stack.Count - 2].SendDisappearing();
                    e.Page.SendAppearing();
                };
                navigation.Popped += (s, e) =>
                {
                    e.Page.SendDisappearing();
                    navigation.CurrentPage.SendAppearing();
                };
                navigation.PoppedToRoot += (s, e) =>
                {
                    foreach (var page in ((PoppedToRootEventArgs)e).PoppedPages)
                        page.SendDisappearing();
                    navigation.CurrentPage.SendAppearing();
                };
            }
            if (element is WebView web)
            {
                web.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == WebView.SourceProperty.PropertyName)
                        Load(web);
                };
                Load(web);
            }
        }

        void JoinAll(Element element)
        {
            Join(element);
            foreach (var child in ((IElementController)element).LogicalChildren)
                JoinAll(child);
        }

        /// <summary>
        /// Lays the main page out on the screen, and any page or layout again that has a visible
        /// child never laid out (just added or shown), as a renderer would.
        /// </summary>
        void LayOut()
        {
            if (App.MainPage == null)
                return;
            // Layout runs only when this host calls it after each line, whereas a real renderer
            // lays out as soon as sizes or children change.
            App.MainPage.Layout(Screen);
            foreach (var element in Ui.Visible(App.MainPage))
            {
                if (((IElementController)element).LogicalChildren.OfType<VisualElement>().Any(c => c.IsVisible && c.Width < 0))
                {
                    if (element is Page page)
                        page.ForceLayout();
                    else if (element is Layout layout)
                        layout.ForceLayout();
                }
            }
        }

        void Back()
        {
            lock (alerts)
            {
                if (alerts.Count > 0)
                {
                    Answer(alerts[alerts.Count - 1], null);
                    return;
                }
            }
            var top = TopPage;
            if (top != null && !top.SendBackButtonPressed() && App.MainPage is NavigationPage navigation && navigation.Navigation.NavigationStack.Count > 1)
                navigation.PopAsync();
        }

        /// <summary>
        /// An open alert or action sheet: its buttons, and what tapping one (null: dismissing) answers.
        /// </summary>
        sealed class Alert
        {
            public string Kind, Title, Message;
            public string[] Buttons;
            public Action<string> Answer;

            public void Print()
            {
                Console.WriteLine(Kind + ": " + Title);
                if (!string.IsNullOrEmpty(Message))
                    Console.WriteLine("  " + Message);
                Console.WriteLine("  buttons: " + string.Join(" | ", Buttons));
            }
        }

        /// <summary>
        /// No dialog is drawn: the alert or sheet is printed and stays open until a line taps one
        /// of its buttons or goes back. Going back answers with null, which gives false for an
        /// alert and the Cancel button for a sheet.
        /// </summary>
        void Show(Alert alert)
        {
            if (Application.Current != App)
                return;
            alert.Buttons = alert.Buttons.Where(b => b != null).ToArray();
            lock (alerts)
                alerts.Add(alert);
            alert.Print();
        }

        bool TapAlert(string text)
        {
            Alert top;
            lock (alerts)
                top = alerts.LastOrDefault();
            if (top == null)
                return false;
            string button = top.Buttons.FirstOrDefault(b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase));
            if (button == null)
                Console.WriteLine("tap: the " + top.Kind + " is open; its buttons: " + string.Join(" | ", top.Buttons));
            else
                Answer(top, button);
            return true;
        }

        void Answer(Alert alert, string button)
        {
            lock (alerts)
                alerts.Remove(alert);
            alert.Answer(button);
        }

        void PrintScreen()
        {
            var top = TopPage;
            if (top == null)
            {
                Console.WriteLine("(no page)");
                return;
            }
            Console.WriteLine("page: " + top.GetType().Name + (string.IsNullOrEmpty(top.Title) ? "" : " \"" + top.Title + "\""));
            foreach (var line in Ui.Lines(top, WebText))
                Console.WriteLine("  " + line);
            lock (alerts)
                alerts.ForEach(alert => alert.Print());
        }

        /// <summary>
        /// What a web view shows: its page as text, shortened.
        /// </summary>
        string WebText(WebView web)
        {
            pages.TryGetValue(web, out var page);
            string text = (web.Source as HtmlWebViewSource)?.Html ?? page.Text;
            text = Regex.Replace(text ?? "", "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", " "));
            text = Regex.Replace(text, "\\s+", " ").Trim();
            return (web.Source is UrlWebViewSource ? page.Address + " " : "") + (text.Length > 300 ? text.Substring(0, 300) + "..." : text);
        }

        /// <summary>
        /// Loads a web view's address, following redirects here: each address raises Navigating
        /// (stopped when the app cancels) and, once fetched, Navigated.
        /// </summary>
        async void Load(WebView web)
        {
            pages.TryGetValue(web, out var last);
            int load = last.Load + 1;
            pages[web] = (load, null, null);
            string address = (web.Source as UrlWebViewSource)?.Url;
            for (int hop = 0; address != null && hop < 20; hop++)
            {
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, address);
                web.SendNavigating(navigating);
                if (navigating.Cancel || pages[web].Load != load)
                    return;
                Console.WriteLine("web " + address);
                string next = null, text;
                var result = WebNavigationResult.Success;
                try
                {
                    // The phone's only network is this machine, where the stand-in servers run.
                    var uri = new Uri(address);
                    // A real WebView can load any address, but here an http or https address that
                    // is not loopback is never fetched. The exception's message becomes the page
                    // text and Navigated reports Failure.
                    if ((uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) && !uri.IsLoopback)
                        throw new HttpRequestException("no network beyond this machine");
                    using (var response = await http.GetAsync(address))
                    {
                        text = await response.Content.ReadAsStringAsync();
                        if ((int)response.StatusCode >= 300 && (int)response.StatusCode < 400 && response.Headers.Location != null)
                        {
                            var location = response.Headers.Location;
                            next = location.IsAbsoluteUri ? location.OriginalString : new Uri(new Uri(address), location).ToString();
                        }
                        else if (!response.IsSuccessStatusCode)
                            result = WebNavigationResult.Failure;
                    }
                }
                catch (Exception e)
                {
                    text = e.Message;
                    result = WebNavigationResult.Failure;
                }
                if (pages[web].Load != load)
                    return;
                pages[web] = (load, address, text);
                web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, address, result));
                address = next;
            }
        }
    }

    /// <summary>
    /// Everything printed, kept until the line that printed it returns, and echoed when asked.
    /// </summary>
    sealed class PhoneOutput : TextWriter
    {
        readonly StringBuilder text = new StringBuilder();
        readonly TextWriter echo;

        public PhoneOutput(TextWriter echo)
        {
            this.echo = echo;
        }

        public override Encoding Encoding => Encoding.UTF8;

        public override void Write(char value) => Write(value.ToString());

        public override void Write(string value)
        {
            lock (text)
            {
                text.Append(value);
                echo?.Write(value);
                echo?.Flush();
            }
        }

        public override void Write(char[] buffer, int index, int count) => Write(new string(buffer, index, count));

        public string Take()
        {
            lock (text)
            {
                string taken = text.ToString();
                text.Clear();
                return taken;
            }
        }
    }
}
