/*
 * Declares the COM-visible operations a client calls on this component: setting the server host
 * and port first, logging in, then passing untyped payloads, mostly object arrays, to the remote
 * service, with results and error text returned through out values.
 */
namespace KGeBscarBD
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true), Guid("5CFEC024-14BA-4018-9C27-A5607F529C8D")]
    public interface IKGeBscar
    {
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
                                       out object pDataOUT);
        int GenerarRMT(Object pDataIN);                
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
    }
}
