using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GooDocsOrganizer.Services
{
    /// <summary>
    /// The requests to Google's and Microsoft's services. The one setting, the GOODOCS_SERVICES
    /// environment variable (e.g. http://127.0.0.1:5080), sends them to that server instead, the
    /// real host kept as the first path segment; unset, the real addresses are used.
    /// </summary>
    public static class Network
    {
        static readonly string services = Environment.GetEnvironmentVariable("GOODOCS_SERVICES")?.TrimEnd('/');
        static readonly HttpClient http = new HttpClient();

        /// <summary>
        /// "https://HOST/path" as it is, or as "GOODOCS_SERVICES/HOST/path" when the setting is given.
        /// </summary>
        public static string Address(string address)
        {
            if (string.IsNullOrEmpty(services) || !address.StartsWith("https://"))
                return address;
            return services + "/" + address.Substring("https://".Length);
        }

        /// <summary>
        /// The answer to a request with the access token as its bearer and body as its JSON (nulls left out); an
        /// answer that is not a success throws HttpRequestException.
        /// </summary>
        public static async Task<HttpContent> SendAsync(HttpMethod method, string address, string accessToken, object body = null)
        {
            var request = new HttpRequestMessage(method, Address(address));
            if (accessToken != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            if (body is HttpContent content)
                request.Content = content;
            else if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json");

            var response = await http.SendAsync(request);
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException(method + " " + address + ": " + (int)response.StatusCode + " " + await response.Content.ReadAsStringAsync());
            return response.Content;
        }

        /// <summary>
        /// The JSON answer of a request; an empty answer gives an empty object.
        /// </summary>
        public static async Task<JObject> JsonAsync(HttpMethod method, string address, string accessToken, object body = null)
        {
            string text = await (await SendAsync(method, address, accessToken, body)).ReadAsStringAsync();
            return string.IsNullOrEmpty(text) ? new JObject() : JObject.Parse(text);
        }

        /// <summary>
        /// An OAuth token endpoint's answer to the form.
        /// </summary>
        public static Task<JObject> TokenAsync(string address, Dictionary<string, string> form)
        {
            return JsonAsync(HttpMethod.Post, address, null, new FormUrlEncodedContent(form));
        }
    }
}
