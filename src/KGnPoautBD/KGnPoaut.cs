/*
 * Exposes a remote application server to COM clients by forwarding each IKGnPoaut and IAppServer
 * call to a WCF channel proxy held in com. Set_Appserver must be called first, because it alone
 * records the endpoint and creates the channel; ProgramLogin records the login payload. Together
 * these let InicializaServer rebuild the channel and replay the login when a call fails in
 * transit. AS_ApplyUpdates, AS_GetRecords and EjecutarSQL then retry once on communication or
 * timeout errors, and the other AS_ methods except AS_Execute retry on communication errors only.
 * Server faults and unexpected exceptions mostly reach the caller as COMException, while
 * ProgramLogin reports transport errors through its return value and error text.
 */
using System;
using System.Runtime.InteropServices;
using Midas;
//Referencia WCF
using System.ServiceModel;
using KGnPoautBD.ServiceReference;

namespace KGnPoautBD
{
    /// <summary>
    /// AutoDual makes COM generate a dual class interface, so late-bound clients can reach these
    /// members by name through IDispatch as well as through IKGnPoaut.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KGnPoautBD.KGnPoaut")]
    [Guid("EB1093B1-DD95-4D8E-AB4B-B48515626DCD")]
    public class KGnPoaut : IKGnPoaut, IAppServer, IDisposable
    {

        /// <summary>
        /// Appended after the exception type name in the COMException raised for timeouts, and in
        /// several methods for communication errors, so the COM caller sees a fixed re-login
        /// message instead of the transport detail.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Channel proxy created by Set_Appserver and replaced on every reconnect; it stays null
        /// until Set_Appserver runs, so any earlier call fails.
        /// </summary>
        private IKGnPoautWCF com;
        /// <summary>
        /// Last payload passed to ProgramLogin, kept so InicializaServer can replay the same login
        /// on a fresh channel.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// These receive the outputs of the login replayed by InicializaServer; only g_Txterror is
        /// read afterwards, as the COMException text when that login returns 1.
        /// </summary>
        object g_data_out;
        string g_Txterror;

        /// <summary>
        /// Endpoint remembered from Set_Appserver so InicializaServer can rebuild the channel
        /// without the caller supplying it again.
        /// </summary>
        string g_servidor;
        string g_puerto;

        //Constructor
        public KGnPoaut()
        {
        }

        #region INICIO OPERACIONES DEL PROGRAMA

        /// <summary>
        /// Rebuilds the channel from the stored endpoint, then replays the stored login so the new
        /// channel is authenticated before the failed call is retried. Only a login result of 1 is
        /// treated as failure; ProgramLogin returns 0 when the server cannot be reached, so in that
        /// case the retry goes ahead anyway.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string servidor, string puerto)
        {
            g_servidor = servidor;
            g_puerto = puerto;
            com = new KactusDiscovery.ServiceWrapper<IKGnPoautWCF>(servidor, puerto).Channel;
        }

        /// <summary>
        /// Forwards a delta to the service and retries once after InicializaServer on communication
        /// or timeout errors; ErrorCount and OwnerData are filled by whichever attempt completes.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object V_valor;
            try
            {
                V_valor = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null reply is replaced by DBNull.Value so the COM caller receives a null
                // variant rather than an empty one.
                if (V_valor == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return V_valor;
                }
            }
            catch (FaultException err)
            {
                // The FaultException clause must stay ahead of the CommunicationException clause
                // because FaultException derives from it; a fault raised by the server is reported
                // with its own message and never retried.
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                // An exception thrown here by the reconnect or by the retried call is not handled
                // by the sibling catch clauses, so it reaches the COM caller unwrapped.
                InicializaServer();
                V_valor = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (V_valor == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return V_valor;
                }
            }
            catch (TimeoutException)
            {
                // TimeoutException is not a CommunicationException, so it needs its own clause; it
                // is handled with the same single reconnect and retry.
                InicializaServer();
                V_valor = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (V_valor == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return V_valor;
                }
            }

            catch (Exception err)
            {
                //Envía Error No Controlado
                 throw new COMException(err.GetType().FullName + err.Message );
            }
        }

        /// <summary>
        /// Normalizes the arguments into the shapes the service contract requires, then fetches
        /// records with the same single-retry policy as AS_ApplyUpdates.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The service receives an empty string rather than null for a missing command.
            if (CommandText == null)
            {
                CommandText = "";
            }

            // Params is always sent as an object[]: DBNull becomes "" and then { "" }, a scalar
            // such as 5 becomes { 5 }, and an existing object[] is passed through as it is.
            if (Params is System.DBNull)
            {
                Params = "";
            }

            object[] Params_wsdl;
            if ((Params is object[]) && !(Params is System.DBNull))
            {
                Params_wsdl = (object[])Params;
            }
            else
            {
                Params_wsdl = new object[1];
                Params_wsdl[0] = Params;
            }

            try
            {
                object V_valor;
                V_valor = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params_wsdl, ref OwnerData);
                // The caller's Params is set to an empty string instead of the array the service
                // returned through Params_wsdl.
                Params = "";
                return V_valor;

            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                // The retry reuses the already normalized Params_wsdl and CommandText, so the
                // shaping above is not repeated.
                InicializaServer();
                object V_valor;
                V_valor = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params_wsdl, ref OwnerData);
                Params = "";
                return V_valor;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object V_valor;
                V_valor = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params_wsdl, ref OwnerData);
                Params = "";
                return V_valor;
            }
            catch (Exception err)
            {
                //Envía Error No Controlado
                throw new COMException(err.GetType().FullName + err.Message);
            }

        }

        /// <summary>
        /// Wraps DBNull as { "" }; any other Data must already be an object[], and because that
        /// cast sits outside the try block an InvalidCastException reaches the caller unwrapped.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] DataTemp;
            if (!(Data is System.DBNull))
            {
                DataTemp = (object[])Data;
            }
            else
            {
                DataTemp = new object[1];
                DataTemp[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, DataTemp);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                // Only communication errors are retried here; a timeout is reported with Message
                // instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, DataTemp);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                //Envía Error No Controlado
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Uses the same communication-only retry and timeout message as AS_DataRequest, with no
        /// argument shaping.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                //Envía Error No Controlado
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Uses the same error policy as AS_GetProviderNames; OwnerData is passed through by
        /// reference on both attempts.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                //Envía Error No Controlado
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Uses the same error policy as AS_GetParams; Row is sent as received, without conversion
        /// to an array.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                //Envía Error No Controlado
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Nothing is retried here: a communication error is rethrown as a COMException carrying
        /// its own message, and no reconnect is attempted.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException err)
            {
                throw new COMException(err.Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                //Envía Error No Controlado
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }
        #endregion

        #region INICIO OPERACIONES CONSULTAS

        /// <summary>
        /// Logs in on the current channel and returns the service result, of which InicializaServer
        /// treats 1 as failure.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The payload is stored before the call, so InicializaServer can replay it even
                // when this first login fails.
                g_data_in = p_data_in;
                object[] p_data_outTEMP;
                // p_data_in must be an object[] or null; any other type makes this cast throw,
                // which surfaces as a COMException with only the message text.
                int P_Valor = com.ProgramLogin((object[])p_data_in, out p_data_outTEMP, out p_txtError);
                p_data_out = p_data_outTEMP;
                return P_Valor;
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException err)
            {
                // Transport errors are not thrown: the caller gets 0, a boxed zero in p_data_out
                // and the exception message in p_txtError.
                p_data_out = 0;
                p_txtError = err.Message ;
                return 0;
            }
            catch (TimeoutException time)
            {
                p_data_out = 0;
                p_txtError = time.Message;
                return 0;
            }
            catch (Exception err)
            {
                throw new COMException(err.Message);
            }
        }

        /// <summary>
        /// Calls the service's generic entry point without any reconnect; every transport error is
        /// rethrown with the type name followed by Message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDataINTemp;
            // DBNull becomes { "" }; any other value is cast to object[] outside the try block, so
            // a non-array input throws an unwrapped InvalidCastException.
            if (pDataIN is DBNull)
            {
                pDataINTemp = new object[1];
                pDataINTemp[0] = "";
            }
            else
            {
                pDataINTemp = (object[])pDataIN;
            }

            try
            {
                object[] pDataOUTTemp;
                int P_Valor = com.Generic(pDataINTemp, out pDataOUTTemp);
                pDataOUT = pDataOUTTemp;
                return P_Valor;
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException err)
            {
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Returns the server's date and time; errors are not retried, and the type name is
        /// separated from the text by two spaces, as in the methods that follow.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        /// <summary>
        /// Sends the program code to the service with the same no-retry error policy as
        /// BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        /// <summary>
        /// pArrPrograma is cast inside the try block, so a non-array input becomes a COMException
        /// through the last clause; pDataOUT carries the service's array back as an object.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pDataOUTTemp;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUTTemp);
                pDataOUT = pDataOUTTemp;
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result unchanged; the argument must be an object[], and it
        /// follows the same no-retry policy.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        /// <summary>
        /// Passes the array to the service with the same no-retry policy; nothing is returned to
        /// the caller.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        /// <summary>
        /// Runs the request and returns the service's result, error text and output array; like
        /// AS_ApplyUpdates, it reconnects and retries once on communication or timeout errors.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataOUTTemp;
                int P_Valor = com.EjecutarSQL((object[])pDataIN, out pDataOUTTemp, out pStError);
                pDataOUT = pDataOUTTemp;
                return P_Valor;
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                // The retry repeats the cast and the call exactly; a second failure here escapes
                // the sibling catch clauses.
                InicializaServer();
                object[] pDataOUTTemp;
                int P_Valor = com.EjecutarSQL((object[])pDataIN, out pDataOUTTemp, out pStError);
                pDataOUT = pDataOUTTemp;
                return P_Valor;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pDataOUTTemp;
                int P_Valor = com.EjecutarSQL((object[])pDataIN, out pDataOUTTemp, out pStError);
                pDataOUT = pDataOUTTemp;
                return P_Valor;
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }
        #endregion

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted WCF channel throws if closed, so it is aborted instead; a healthy channel is
        /// closed normally. The cast requires the proxy to implement IClientChannel.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // Check for a bad state
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else // Normal shutdown
                {
                    ((IClientChannel)com).Close();
               }
            }
        }
    }
}
