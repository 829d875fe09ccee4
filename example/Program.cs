// Example: the part of the desktop client that would call the COM object AppServerClient.
// Usage: Example.exe HOST PORT USER [ITEM...]
using System;
using KactusAppServerBridge;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            AppServerClient client = new AppServerClient();
            // args[0] is the host and args[1] the port; both are set before logging in.
            client.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            // args[2], the user, is the only login item. Any result other than 0 means the login
            // was refused: the client is disposed and the program exits with 1.
            int login = client.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + error);
            if (login != 0)
            {
                client.Dispose();
                return 1;
            }
            Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
            // The arguments after the user become the items: "h 9000 alice a b" gives {a, b}, and
            // no extra arguments give an empty array.
            object[] items = new object[args.Length - 3];
            Array.Copy(args, 3, items, 0, items.Length);
            object back;
            int count = client.Generic(items, out back);
            // A null back prints as "[]".
            Console.WriteLine("Generic: " + count + " [" + string.Join(", ", (object[])back ?? new object[0]) + "]");
            client.Dispose();
            return 0;
        }
    }
}
