// The phone stand-in's start: starts the app, then reads the user's touches from standard input, one a line
// (tap NAME [INDEX], type NAME TEXT, appbar [menu] N, back, open URI, answer ok|cancel, wait, show, quit),
// and prints the screen after each.
using System;

namespace PhoneHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var phone = Phone.Start();
            Console.Write(phone.Render());
            string line;
            while (!phone.Closed && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                Console.WriteLine("> " + line);
                try { Console.Write(phone.Do(line)); }
                catch (Exception ex) { Console.WriteLine("  ? " + ex.Message); }
            }
            return 0;
        }
    }
}
