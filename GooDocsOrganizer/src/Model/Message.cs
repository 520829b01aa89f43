namespace GooDocsOrganizer.Model
{
    /// <summary>
    /// A chat message; Date is unix seconds as text.
    /// </summary>
    public class Message
    {
        public string Id { get; set; }
        public string FromId { get; set; }
        public string ToId { get; set; }
        public string Text { get; set; }
        public string Date { get; set; }
    }
}
