using System.IO;
using System.Threading.Tasks;

namespace GooDocsOrganizer.Helpers
{
    public static class Functions
    {
        /// <summary>
        /// Text of an embedded resource by its file name, e.g. "demouser.json".
        /// </summary>
        public static async Task<string> LoadTextFromResource(string name)
        {
            using (var stream = typeof(Functions).Assembly.GetManifestResourceStream(name))
            using (var reader = new StreamReader(stream))
            {
                return await reader.ReadToEndAsync();
            }
        }
    }
}
