using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KactusAppServerBridge.ServiceReference;
using Xunit;

namespace KactusAppServerBridge.Tests
{
    public class AppServerClientTests : IDisposable
    {
        private readonly string port;
        /// <summary>
        /// Not readonly: some tests close the host and open a replacement on the same port, and
        /// Dispose closes whichever host is current.
        /// </summary>
        private ServiceHost host;
        private readonly AppServerClient client = new AppServerClient();

        public AppServerClientTests()
        {
            // Port 0 makes the system pick a free loopback port; the listener is stopped right
            // after reading it so the host can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            host = AppServer.Program.Open(port);
            client.Set_Appserver("localhost", port);
        }

        public void Dispose()
        {
            client.Dispose();
            host.Close();
        }

        private int Login(string user)
        {
            object dataOut;
            string error;
            return client.ProgramLogin(new object[] { user }, out dataOut, out error);
        }

        /// <summary>
        /// Runs the calls with Console.Out redirected and returns what was written. Because the
        /// server runs in this process, that text includes the server's log lines.
        /// </summary>
        private static string ServerConsole(Action calls)
        {
            TextWriter console = Console.Out;
            StringWriter captured = new StringWriter();
            Console.SetOut(captured);
            try
            {
                calls();
            }
            finally
            {
                Console.SetOut(console);
            }
            return captured.ToString();
        }

        [Fact]
        public void ProgramLoginOpensTheSessionOrIsRefused()
        {
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "alice", "secret" }, out dataOut, out error));
            Assert.Equal(new object[] { "alice", "secret" }, (object[])dataOut);
            Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Login refused: no user given", error);
        }

        [Fact]
        public void BuscarFechaServidorReturnsTheServersClock()
        {
            // Allows one second of margin on each side, since client and server read the same
            // clock.
            DateTime before = DateTime.Now.AddSeconds(-1);
            DateTime date = client.BuscarFechaServidor();
            Assert.InRange(date, before, DateTime.Now.AddSeconds(1));
        }

        [Fact]
        public void GenericCallsCarryTheirArraysThereAndBack()
        {
            object[] items = { "one", 2, "three" };
            object dataOut;
            string error;
            Assert.Equal(3, client.Generic(items, out dataOut));
            Assert.Equal(items, (object[])dataOut);
            Assert.Equal(0, client.GenericMethod(items, out dataOut, out error));
            Assert.Equal(items, (object[])dataOut);
            Assert.Equal(0, client.EjecutarSQL(new object[] { "select 1", "from dual" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1", "from dual" }, (object[])dataOut);
            Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);
        }

        [Fact]
        public void ProgramBookkeepingReachesTheServer()
        {
            object dataOut = null;
            int rmt = 0;
            // These calls return nothing, so their arrival is checked in the captured log, where
            // Log prints an array as [items].
            string console = ServerConsole(() =>
            {
                client.BuscarPathProgramaArreglo(new object[] { "NMPROG" }, "params", "A", "alice", out dataOut);
                rmt = client.GenerarRMT(new object[] { "r1", "r2" });
                client.AsignaEmpresa(new object[] { "EMP01" });
                client.ActualizarSalidas("NMPROG");
            });
            Assert.Equal(new object[] { "NMPROG" }, (object[])dataOut);
            Assert.Equal(2, rmt);
            Assert.Contains("AsignaEmpresa [EMP01]", console);
            Assert.Contains("ActualizarSalidas NMPROG", console);
        }

        [Fact]
        public void ProviderDataGoesThroughIAppServer()
        {
            object owner = null;
            byte[] delta = { 1, 2, 3 };
            int errors;
            Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("Clients", delta, -1, out errors, ref owner));
            object prms = "one";
            int recs;
            // RecsOut counts the params the server received, so the single string "one" gives 1;
            // prms should come back as an empty string.
            Assert.Equal(delta, (byte[])client.AS_GetRecords("Clients", -1, out recs, 0, "", ref prms, ref owner));
            Assert.Equal(1, recs);
            Assert.Equal("", prms);
            Assert.Contains("Clients", ((string)client.AS_GetProviderNames()).Split(','));
            Assert.Equal(delta, (byte[])client.AS_GetParams("Clients", ref owner));
            Assert.Equal(delta, (byte[])client.AS_RowRequest("Clients", "row", 0, ref owner));
            Assert.Equal("x", client.AS_DataRequest("Clients", new object[] { "x" }));
            object executed = null;
            client.AS_Execute("Clients", "update clients", ref executed, ref owner);
            Assert.Equal("update clients", executed);
        }

        [Fact]
        public void AServerFaultReachesTheCallerAndTheSessionGoesOn()
        {
            object owner = null;
            // The server's FaultException, which names the provider, should surface as a
            // COMException. The login that follows shows the session still works.
            COMException fault = Assert.Throws<COMException>(() => client.AS_GetParams("Unknown", ref owner));
            Assert.Contains("Unknown", fault.Message);
            Assert.Equal(0, Login("alice"));
        }

        [Fact]
        public void ALostSessionIsReopenedAndLoggedInAgain()
        {
            object owner = null;
            int errors;
            Assert.Equal(0, Login("alice"));
            client.AS_ApplyUpdates("Lost", new byte[] { 9 }, -1, out errors, ref owner);
            // Restarting the host breaks the client's open connection, while the "Lost" data stays
            // in the static dictionary.
            host.Close();
            host = AppServer.Program.Open(port);
            object prms = DBNull.Value;
            int recs;
            object data = null;
            // The log must show ProgramLogin [alice]: the client should log in again with the last
            // user before answering.
            string console = ServerConsole(() => data = client.AS_GetRecords("Lost", -1, out recs, 0, null, ref prms, ref owner));
            Assert.Equal(new byte[] { 9 }, (byte[])data);
            Assert.Contains("ProgramLogin [alice]", console);

            // The last login was refused, so after the restart the repeated login fails too, and
            // its error text should become the exception message.
            Assert.Equal(1, Login(""));
            host.Close();
            host = AppServer.Program.Open(port);
            object dataOut;
            string error;
            COMException refused = Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal("Login refused: no user given", refused.Message);
        }

        /// <summary>
        /// Explicit implementations take over these two operations and sleep 1.5 s, longer than the
        /// 1 s timeout the test sets.
        /// </summary>
        public class SlowServer : AppServer.AppServerService, IAppServerContract
        {
            public static int Calls;

            object IAppServerContract.AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
            {
                // Counted before sleeping, so Calls shows requests that reached the server even
                // after the client gave up.
                Calls++;
                Thread.Sleep(1500);
                return AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
            }

            int IAppServerContract.EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
            {
                Calls++;
                Thread.Sleep(1500);
                return EjecutarSQL(pDataIN, out pDataOUT, out pStError);
            }
        }

        [Fact]
        public void AnUpdateThatTimesOutIsNotSentAgain()
        {
            host.Close();
            host = AppServer.Program.Open(port, typeof(SlowServer));
            client.Set_Appserver("localhost", port);
            Assert.Equal(0, Login("alice"));
            // The private field com holds the client's channel; an OperationTimeout of 1 s there
            // makes each 1.5 s call time out.
            FieldInfo com = typeof(AppServerClient).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance);
            ((IContextChannel)com.GetValue(client)).OperationTimeout = TimeSpan.FromSeconds(1);
            object owner = null;
            int errors;
            Assert.Throws<COMException>(() => client.AS_ApplyUpdates("Clients", new byte[] { 1 }, -1, out errors, ref owner));
            // A count of 1 means the timed-out update was not sent again. The timeout is then set
            // again on whatever channel the field holds now.
            Assert.Equal(1, SlowServer.Calls);

            ((IContextChannel)com.GetValue(client)).OperationTimeout = TimeSpan.FromSeconds(1);
            object dataOut;
            string error;
            Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "insert" }, out dataOut, out error));
            Assert.Equal(2, SlowServer.Calls);
        }
    }
}
