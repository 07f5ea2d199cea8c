// Stand-in for the floating licence server client that DELEAKER_FLS_CLIENT names. It speaks the
// line protocol of LanriTo.DeleakerControlHost on its standard input and output, and no licence
// is ever leased: the connection test fails, every lease request is refused.
using System;
using System.Text;

namespace DeleakerFlsClient
{
    class Program
    {
        static void Main()
        {
            string request;
            while ((request = Console.ReadLine()) != null)
            {
                switch (request)
                {
                    case "0":
                        // Connection test: the address. "1" would mean that the server answered.
                        Console.ReadLine();
                        Console.WriteLine("0");
                        break;
                    case "1":
                        // Lease: address, machine name, build date, user id. "1" is the failure
                        // reply, followed by its explanation as Base64 of UTF-16 text.
                        string address = Console.ReadLine();
                        for (int i = 0; i < 3; ++i)
                            Console.ReadLine();
                        Console.WriteLine("1");
                        Console.WriteLine(Convert.ToBase64String(Encoding.Unicode.GetBytes("No licence is available from " + address)));
                        break;
                    case "2":
                        // Release: address and user id. Nothing is leased, so there is nothing to give back.
                        Console.ReadLine();
                        Console.ReadLine();
                        Console.WriteLine("0");
                        break;
                }
                Console.Out.Flush();
            }
        }
    }
}
