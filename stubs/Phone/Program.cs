// The stand-in phone (the host a phone head would be): `dotnet run --project stubs/Phone` starts
// the app and reads the user's lines from standard input (screen, tap TEXT, doubletap TEXT, type FIELD TEXT, back, quit).
using System;

namespace Phone
{
    public static class Program
    {
        public static void Main()
        {
            var phone = new PhoneHost { Echo = true };
            phone.Start();
            string line;
            while (!phone.Quit && (line = Console.In.ReadLine()) != null)
                phone.Run(line);
        }
    }
}
