// Stand-in for the Kactus application server (service IKNmRVaPeWCF), a host that no registry serves:
// it implements the bridge's IAppServerContract on net.tcp and computes each answer from what it is sent.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using KactusAppServerBridge.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerContract
    {
        private static readonly Dictionary<string, object> Providers = new Dictionary<string, object>();

        private static void Log(string operation, params object[] args)
        {
            Console.WriteLine(operation + " " + string.Join(" ", Array.ConvertAll(args, a => a is object[] ? "[" + string.Join(", ", (object[])a) + "]" : Convert.ToString(a))));
        }

        private static object Kept(string ProviderName)
        {
            lock (Providers)
            {
                if (!Providers.ContainsKey(ProviderName))
                    throw new FaultException("No data for provider " + ProviderName);
                return Providers[ProviderName];
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta);
            lock (Providers)
                Providers[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, CommandText, Params);
            object data = Kept(ProviderName);
            RecsOut = Params == null ? 0 : Params.Length;
            return data;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            // Mono's WCF does not use the contract's known types, so an object[] cannot pass as an object: the first item goes back.
            return Data == null || Data.Length == 0 ? null : Data[0];
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            lock (Providers)
                return string.Join(",", Providers.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName);
            return Kept(ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row);
            return Kept(ProviderName);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params);
            Params = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", (object)pDataIN);
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pDataOUT = null;
                pStError = "Login refused: no user given";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN == null ? 0 : pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", (object)pDataIN);
            return pDataIN == null ? 0 : pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int GenericMethod(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Log("GenericMethod", (object)pDataIn);
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }
    }

    public static class Program
    {
        public static ServiceHost Open(string port, Type service = null)
        {
            ServiceHost host = new ServiceHost(service ?? typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IAppServerContract), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + port + "/KNmRVaPeWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Open(args[0]);
            Console.WriteLine("Kactus app server stand-in listens on net.tcp://localhost:" + args[0] + "/KNmRVaPeWCF");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
