// The stand-in phone (the host a phone head would be): the device services Xamarin.Forms asks of
// its platform, and the app's own platform hook.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GooDocsOrganizer.DependencyServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// Forms' platform services on the phone's main thread; sizes come from the text (8 px a
    /// character, 20 px a line).
    /// </summary>
    sealed class PhonePlatformServices : IPlatformServices
    {
        const double CharWidth = 8, LineHeight = 20, IconSize = 24;
        readonly MainThread main;

        public PhonePlatformServices(MainThread main)
        {
            this.main = main;
        }

        public bool IsInvokeRequired => !main.IsCurrent;

        /// <summary>
        /// The theme is always Light here, whereas a real device reports the system's light or dark
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => main.Post(action);

        public Ticker CreateTicker() => new PhoneTicker(main);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small:
                case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Subtitle: return 18;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 22;
                case NamedSize.Header: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default in this stub, while Forms on Android looks the name up
        /// among the platform's own colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Nothing is drawn on this phone, so no image is ever loaded.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            throw new NotSupportedException("the phone draws no images: " + uri);

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();

        /// <summary>
        /// Only prints the URI; on a real device Forms hands it to another app, such as the
        /// browser, to open.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("open " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => main.Post(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }));
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Only prints a line, so the app keeps running; on a real device this ends the app.
        /// </summary>
        public void QuitApplication() => Console.WriteLine("app quit");

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = null;
            double minWidth = 0, padding = 0;
            switch (view)
            {
                case Image _:
                case ImageButton _:
                case CheckBox _:
                case RadioButton r when r.Content == null:
                case Switch _:
                case ActivityIndicator _:
                    return new SizeRequest(new Size(IconSize, IconSize));
                case Label label:
                    text = label.FormattedText?.ToString() ?? label.Text;
                    break;
                case Button button:
                    text = button.Text;
                    padding = 20;
                    break;
                case RadioButton radio:
                    text = radio.Content.ToString();
                    minWidth = IconSize;
                    break;
                case SearchBar search:
                    text = string.IsNullOrEmpty(search.Text) ? search.Placeholder : search.Text;
                    minWidth = 100;
                    padding = 20;
                    break;
                case InputView input:
                    text = string.IsNullOrEmpty(input.Text) ? input.Placeholder : input.Text;
                    minWidth = 100;
                    padding = 20;
                    break;
                default:
                    return new SizeRequest(new Size(40, 40));
            }
            double width = Math.Max(minWidth, CharWidth * (text ?? "").Length + padding);
            int lines = 1;
            if (width > widthConstraint && widthConstraint > 0 && !double.IsInfinity(widthConstraint))
            {
                lines = (int)Math.Ceiling(width / widthConstraint);
                width = widthConstraint;
            }
            return new SizeRequest(new Size(width, LineHeight * lines + padding));
        }
    }

    /// <summary>
    /// The phone's screen: 360x640, upright, one pixel a unit.
    /// </summary>
    sealed class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(360, 640);

        public override Size ScaledScreenSize => PixelScreenSize;

        public override double ScalingFactor => 1;
    }

    /// <summary>
    /// The system styles a phone gives Application.Current; this one has none of its own.
    /// </summary>
    sealed class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// The dictionary is empty, so Device.Styles keys such as the title style resolve to
        /// nothing here, unlike a real Forms platform, which fills them.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// The app's platform hook: the launcher badge is shown as a line.
    /// </summary>
    sealed class NativeFunctions : INativeFunctions
    {
        public void SetBadgeNumber(int num) => Console.WriteLine("badge " + num);
    }

    /// <summary>
    /// The app's own storage: a folder under its data folder (Forms caches downloaded images there).
    /// </summary>
    sealed class AppStore : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "store", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
