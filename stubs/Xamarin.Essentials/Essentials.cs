// Stand-in for Xamarin.Essentials: the device calls the app makes, answered by the stand-in phone.
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        static Assembly App => Assembly.GetEntryAssembly();

        public static string Name => App.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? App.GetName().Name;
        public static string VersionString => App.GetName().Version.ToString(3);
        public static string BuildString => App.GetName().Version.Revision.ToString();
    }

    public static class Launcher
    {
        /// <summary>
        /// The phone's browser opens http and https addresses; no app here handles another scheme.
        /// </summary>
        public static Task<bool> TryOpenAsync(string uri)
        {
            var scheme = new Uri(uri).Scheme;
            if (scheme != Uri.UriSchemeHttp && scheme != Uri.UriSchemeHttps)
                return Task.FromResult(false);
            Console.WriteLine("open " + uri);
            return Task.FromResult(true);
        }

        public static Task OpenAsync(string uri) => TryOpenAsync(uri);
    }
}
