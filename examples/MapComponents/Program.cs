using System;
using System.IO;
using PhoneHost;

namespace MapComponents
{
    /// <summary>
    /// Shows MapComponentsPage on the phone stand-in's window and takes the user's input from the
    /// script given (PhoneHost's commands). The exit code is 1 when the page or the script failed.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var phone = new Phone(File.ReadAllLines(args[0]),
                new Uri("/MapComponents;component/MapComponentsPage.xaml", UriKind.Relative));
            phone.Run();
            return phone.Failed ? 1 : 0;
        }
    }
}
