/*
 * Keeps one WebSocket connection to a Pelnoza chat server, built from the host and port given to
 * the constructor. ConnectToServerAsync opens the socket, starts a background read loop and then
 * sends an AUTHORISATION message with the user's id. Every received chunk triggers a refresh of
 * the open chat page and of the badge count, but the payload itself is not read. Outgoing messages
 * are JSON wrappers with a type field and a data field, sent as UTF-8 text.
 */
using System;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GooDocsOrganizer.Controllers
{
    /// <summary>
    /// Envelope for each message sent. Its data is serialised as whatever object is assigned,
    /// either a string or an AuthorisationInfo.
    /// </summary>
    class PelnozaMessage
    {
        public string type { get; set; }
        public object data { get; set; }
    }

    class AuthorisationInfo
    {
        public string pelnozaId { get; set; }
        public string role { get; set; }
    }

    class UpdateMessage
    {
        public string fromId{ get; set; }
        public string toId { get; set; }
        public string message { get; set; }
    }

    public class PelnozaChatClient 
    {
        private bool IsConnected
        {
            get
            {
                return client.State == WebSocketState.Open;
            }
        }

        private string host = "localhost";
        private int port = 8090;

        string uri
        {
            get
            {
                return "wss://" + host + ":" + port + "/";
            }
        }

        ClientWebSocket client = new ClientWebSocket();

        /// <summary>
        /// Its token is passed to the connect, receive and send calls.
        /// </summary>
        CancellationTokenSource ct = new CancellationTokenSource();

        public PelnozaChatClient(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        async Task SendAuthorisationInfo()
        {
            var info = new AuthorisationInfo();
            info.pelnozaId = App.pelnozaService.UserId;
            info.role = "user";

            var infoMessage = new PelnozaMessage();
            infoMessage.data = info;
            infoMessage.type = "AUTHORISATION";

            var json = Newtonsoft.Json.JsonConvert.SerializeObject(infoMessage);

            await SendMessageAsync(json);
        }

        public async Task ConnectToServerAsync()
        {
            // A second call while the socket is open does nothing, so no second read loop starts.
            if (IsConnected)
                return;

            await client.ConnectAsync(new Uri(uri), ct.Token);

            if (client.State != WebSocketState.Open)
                return;

            // StartNew with an async lambda completes at the lambda's first await. The read loop
            // is therefore running before authorisation is sent.
            // The loop ends when the server closes the socket or the connection drops, after
            // which IsConnected is false.
            await Task.Factory.StartNew(async () =>
            {
                try
                {
                    while (IsConnected)
                        await ReadMessage();
                }
                catch (WebSocketException)
                {
                }
            },ct.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);

            await SendAuthorisationInfo();
        }
        private async Task ReadMessage()
        {
            // Each receive fills this 1024-byte buffer. A 3000-byte message therefore takes at
            // least three receives, and each one refreshes the chat page and the badge.
            var buffer = new ArraySegment<byte>(new byte[1024]);

            WebSocketReceiveResult result;

            do
            {
                result = await client.ReceiveAsync(buffer, ct.Token);

                if(Views.Pages.ChatPage.Instance != null)
                    Views.Pages.ChatPage.Instance.UpdateMessagesAsync();
                await App.pelnozaService.SetBadgeNumberAsync();
            }
            while (result.EndOfMessage == false);
        }

        public async Task SendMessageAsync(string message)
        {
            var msgBytes = Encoding.UTF8.GetBytes(message);
            var buffer = new ArraySegment<byte>(msgBytes);

            // Passing true for endOfMessage sends the whole string as one complete message.
            await client.SendAsync(buffer, WebSocketMessageType.Text, true, ct.Token);
        }

        public async Task SendUpdateMessage(string pelnozaId)
        {
        
            // The message is dropped silently when the socket is not open, and no reconnect is
            // tried.
            if (IsConnected == false)
                return;

            var message = new PelnozaMessage();
            // The data is the bare id string, so the JSON is
            // {"type":"CHAT_MESSAGE","data":"<id>"}.
            message.data = pelnozaId;
            message.type = "CHAT_MESSAGE";

            var messageString = Newtonsoft.Json.JsonConvert.SerializeObject(message);

            await SendMessageAsync(messageString);
        }
    }
}
