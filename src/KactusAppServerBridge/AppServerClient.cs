/*
 * Bridges COM callers to a remote application server reached over a WCF channel held in the com
 * field. Set_Appserver must run first, because com starts null and every other method calls
 * through it. Each method turns COM-style arguments (object, DBNull) into the object[] shapes the
 * channel contract expects, forwards the call, and rethrows failures as COMException. After a
 * CommunicationException, several methods call InicializaServer, which builds a new channel from
 * the stored host and port, replays the last ProgramLogin input, and then retries the call once.
 * Dispose releases the channel.
 */
using System;
using System.Runtime.InteropServices;

using Midas;
using KactusAppServerBridge.ServiceReference;

using System.ServiceModel;

namespace KactusAppServerBridge
{
    /// <summary>
    /// AutoDual exposes a class interface with both IDispatch and vtable access, so late-bound and
    /// early-bound COM clients can call every public method. The Guid and ProgId fix the
    /// registration identity that COM clients look up.
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("85454577-EBC8-4502-B805-85044C5FCC49")]
    [ProgId("KNmRVaPeBD.KNmRVaPe")]
    [ClassInterface(ClassInterfaceType.AutoDual)]

    public class AppServerClient : IAppServerClient, IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy from the most recent Set_Appserver call. InicializaServer replaces it
        /// after a communication failure.
        /// </summary>
        private IAppServerContract com = null;
        /// <summary>
        /// Last input passed to ProgramLogin. InicializaServer sends it again to re-authenticate on
        /// a new channel. The out values and error text from that replay land in g_data_out and
        /// g_Txterror.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Host and port kept by Set_Appserver so that InicializaServer can rebuild the channel
        /// without the caller supplying them again.
        /// </summary>
        private string g_host;
        private string g_port;

        public object AS_ApplyUpdates(string ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData)
        {
            try
            {
                Object Ret_Value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is turned into DBNull.Value so the COM caller receives a null
                // variant rather than an empty reference.
                return (Ret_Value == null) ? DBNull.Value : Ret_Value;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1) {
                InicializaServer();
                Object Ret_Value1 = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (Ret_Value1 == null) ? DBNull.Value : Ret_Value1;
            }catch (System.TimeoutException Time1) {
                // A timeout also reconnects, but here the call is not retried: the caller gets the
                // timeout type name followed by the fixed Message text.
                InicializaServer();
                throw new COMException(Time1.GetType().FullName + Message);
            }catch (Exception e) {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, string CommandText, ref Object Params, ref object OwnerData)
        {
            // The contract needs a non-null string and an object[]. For example, Params = DBNull
            // becomes "" and then { "" }; Params = "x" becomes { "x" }; an object[] { 1, 2 }
            // passes through unchanged.
            if (CommandText == null)
                CommandText = "";
            if ((Params is DBNull))
                Params = "";
            object[] p;
            if ((Params is object[]) && !(Params is DBNull) )
                p = (object[])Params;
            else
            {
                p = new object[1];
                p[0] = Params;
            }
            try
            {
                Object Ret_Value = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                // The caller's ref Params is reset to "" after every successful call, so values
                // the server writes back into p are not returned to COM.
                Params = "";
                return Ret_Value;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1)
            {
                InicializaServer();
                Object Ret_Value1 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                Params = "";
                return Ret_Value1;
            }
            catch (System.TimeoutException Time1) {
                InicializaServer();
                Object Ret_Value2 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                Params = "";
                return Ret_Value2;
            }
            catch (Exception e) {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, Object Data)
        {
            Object[] p;
            // Any non-DBNull Data must already be an object[]. This cast runs before the try, so a
            // wrong type surfaces as an unwrapped InvalidCastException.
            if (!(Data is DBNull))
                p = (Object[])Data;
            else
            {
                p = new Object[1];
                p[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, p);
            }catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, p);
            }
            catch (System.TimeoutException Time1)
            {
                throw new COMException(Time1.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1){
                // Same reconnect-and-retry-once pattern used by the other AS_ reads. A second
                // failure propagates without being wrapped.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException Time1)
            {
                throw new COMException(Time1.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {  
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException Time1)
            {
                throw new COMException(Time1.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, Object Row, Int32 RequestType, ref object OwnerData)
        {
            try
            {            
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException Time1)
            {
                throw new COMException(Time1.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // AS_Execute never reconnects. A communication failure is reported with its own
                // message, not the fixed Message text.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1)
            {
                throw new COMException(CE1.Message);
            }
            catch (System.TimeoutException Time1)
            {
                throw new COMException(Time1.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast and the remote call, so a later
                // InicializaServer can replay this login even if this attempt fails.
                g_data_in = p_data_in;
                object[] p = (object[])p_data_in;
                object[] p_data_out1;
                int result = com.ProgramLogin(p, out p_data_out1, out p_txtError);
                p_data_out = p_data_out1;
                return result;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1)
            {
                // Communication failures and timeouts do not throw here. They return 0 with
                // p_data_out set to 0 and the exception text in p_txtError, so the caller must
                // inspect the error string. InicializaServer treats only a result of 1 as a login
                // failure.
                p_data_out = 0;
                p_txtError = CE1.Message;
                return 0;
            }
            catch (System.TimeoutException Time1)
            {
                p_data_out = 0;
                p_txtError = Time1.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p;
            // DBNull input becomes the one-element array { "" }. Any other value must be an
            // object[] or the cast fails before the try.
            if (pDataIN is DBNull)
            {
                p = new object[1];
                p[0] = "";
            }
            else
                p = (object[])pDataIN;
            try
            {
                object[] p_data_out;
                int result = com.Generic(p, out p_data_out);
                pDataOUT = p_data_out;
                return result;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1)
            {
                // Generic does not reconnect. Communication and timeout failures both report the
                // exception type name followed by the fixed Message text.
                throw new COMException(CE1.GetType().FullName + Message);
            }
            catch (System.TimeoutException Time1)
            {
                throw new COMException(Time1.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1)
            {
                // From here on, the type name and the message are separated by two spaces. The
                // earlier methods concatenate them directly.
                throw new COMException(CE1.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException Time1)
            {
                throw new COMException(Time1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1)
            {
                throw new COMException(CE1.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException Time1)
            {
                throw new COMException(Time1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast sits inside the try, so a wrong argument type is reported through the
                // general catch as a COMException carrying the InvalidCastException type name.
                object[] p = (object[])pArrPrograma;
                object[] p_data_out;
                com.BuscarPathProgramaArreglo(p, pStParams, pStTipUsua, pStCodUsua, out p_data_out);
                pDataOUT = p_data_out;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1)
            {
                throw new COMException(CE1.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException Time1)
            {
                throw new COMException(Time1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] p = (object[])pDataIN;
                return com.GenerarRMT(p);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1)
            {
                throw new COMException(CE1.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException Time1)
            {
                throw new COMException(Time1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] p = (object[])pDataIN;
                com.AsignaEmpresa(p);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1)
            {
                throw new COMException(CE1.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException Time1)
            {
                throw new COMException(Time1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] p = (object[])pDataIN;
                object[] p_data_out;
                int result = com.EjecutarSQL(p, out p_data_out, out pStError);
                pDataOUT = p_data_out;
                return result;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1)
            {
                // Reconnects and runs the statement again with the same input array. The retry's
                // own out values replace anything from the failed attempt.
                InicializaServer();
                object[] p = (object[])pDataIN;
                object[] p_data_out;
                int result = com.EjecutarSQL(p, out p_data_out, out pStError);
                pDataOUT = p_data_out;
                return result;
            }catch (TimeoutException Time1)
            {
                // A timeout rebuilds the channel for later calls but does not re-run the SQL,
                // since the first attempt may already have reached the server.
                InicializaServer();
                throw new COMException(Time1.GetType().FullName + "  " + Message);
            }catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenericMethod(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] p = (object[])pDataIn;
                object[] p_data_out;
                int result = com.GenericMethod(p, out p_data_out, out pStError);
                pDataOut = p_data_out;
                return result;
            }catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException CE1)
            {
                throw new COMException(CE1.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException Time1)
            {
                throw new COMException(Time1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

         /// <summary>
         /// Fixed text appended to communication and timeout errors in place of the exception's own
         /// message.
         /// </summary>
         private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public AppServerClient()
        {
            
        }

        /// <summary>
        /// Reconnects using the saved host and port, then replays the saved login. Set_Appserver
        /// and at least one ProgramLogin must have run earlier for this to have the right values.
        /// </summary>
        private void InicializaServer() {
            Set_Appserver(g_host, g_port);
            // A login result of 1 is treated as failure and raised with the server's error text.
            // Because ProgramLogin swallows communication errors and returns 0, an unreachable
            // server does not stop the caller's retry that follows.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // Replaces com with a channel for the given host and port. Any calls already made on
            // the previous channel are not carried over.
            com = new KactusDiscovery.ServiceWrapper<IAppServerContract>(host, port).Channel;
        }

        public void Dispose()
        {
            if (com != null)
            {
                // A faulted channel is aborted, because Close on a faulted WCF channel throws.
                // Otherwise it is closed gracefully. com is not cleared afterwards.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }
    }
}
