/*
 * Declares the COM-visible contract, under a fixed interface GUID, that KGnPoaut implements by
 * forwarding each call to a remote service; Set_Appserver supplies the server and port and must
 * precede the other members, which use the channel it creates.
 */
using System;
using System.Runtime.InteropServices;
using Midas;

namespace KGnPoautBD
{
    [ComVisible(true)]
    [Guid("A1030AED-E53C-4A1A-B795-207AA1DE7E0F")]
    public interface  IKGnPoaut 
    {
        void Set_Appserver(string servidor, string puerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas( string pStCodProg);
        void BuscarPathProgramaArreglo( object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT( object pDataIN);
        void AsignaEmpresa( object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
