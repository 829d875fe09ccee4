/*
 * COM-visible contract for the login, SQL, program-path and generic operations that
 * AppServerClient implements. Every array-shaped argument is typed as object, so COM variants can
 * be passed, and the class casts them to object[] before forwarding.
 */
using System;
using System.Runtime.InteropServices;

namespace KactusAppServerBridge
{
    [ComVisible(true)]
    [GuidAttribute("C93CA49A-108B-42DB-9F6A-23BFC14B20B9")]

    public interface IAppServerClient
    {
        void Set_Appserver(string host, string port);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);

        int GenerarRMT(Object pDataIN);

        void AsignaEmpresa(Object pDataIN);

        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);

        int GenericMethod(Object pDataIn, out Object pDataOut, out string pStError);
    }
}
