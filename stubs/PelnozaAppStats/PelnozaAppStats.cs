// Stand-in for the maker's analytics client: each event is printed, nothing is sent.
using System;

namespace PelnozaAppStats
{
    public class PelnozaAppStats
    {
        readonly string info;

        public PelnozaAppStats(string info)
        {
            this.info = info;
        }

        public void Send(string eventName, string data)
        {
            Console.WriteLine("stats " + eventName + " " + data);
        }
    }
}
