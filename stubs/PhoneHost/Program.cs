// Stand-in for the phone, for this project's start: runs the app in a 480x800 window as the phone
// does and takes the user's input from a script. Arguments: [script file] (no script: the window
// runs until it is closed). The exit code is 1 when the app or the script failed.
using System;
using System.IO;

namespace PhoneHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string[] script = args.Length > 0 ? File.ReadAllLines(args[0]) : null;
            // Not disposed: SDL's shutdown at times hangs under Xvfb, and the process's end frees
            // the window anyway.
            var phone = new Phone(script);
            phone.Run();
            return phone.Failed ? 1 : 0;
        }
    }
}
