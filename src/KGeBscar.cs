/*
 * Exposes the remote data service to COM clients: each IKGeBscar and IAppServer method forwards
 * its call over a WCF channel, turning COM variants such as DBNull or a bare value into the object
 * arrays the service contract takes. Set_Appserver builds the channel and ProgramLogin stores its
 * input. When an AS_ data method other than AS_Execute meets a CommunicationException,
 * InicializaServer uses the stored host, port and login to build a new channel, log in again and
 * retry once. Other failures are rethrown as COMException, timeouts with the inactivity message.
 * Dispose closes or aborts the channel.
 */
namespace KGeBscarBD
{
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using KGeBscarBD.ServiceReference;


    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), Guid("79C38B54-BB13-45B0-804E-BA78D011A31D"), ProgId("KGeBscarBD.KGeBscar")]
    public class KGeBscar : IKGeBscar, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// The WCF client channel, null until Set_Appserver runs; every forwarding method calls
        /// through it, and it is cast to IClientChannel to read its state, abort it or close it.
        /// </summary>
        private IKGeBscarWCF com;
        /// <summary>
        /// Login input kept from the last ProgramLogin call so InicializaServer can replay the same
        /// login on a fresh channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of a replayed login; nothing reads it afterwards.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text of a replayed login, used as the COMException message when that login returns
        /// nonzero.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Host and port are saved by Set_Appserver so a channel can be rebuilt after a
        /// communication failure.
        /// </summary>
        private string g_host;
        private string g_port;
        /// <summary>
        /// Appended to the exception type name on timeouts, and on communication failures in every
        /// method except ProgramLogin and the AS_ methods.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Sends a delta of changes to the named provider. A null result is returned to COM as
        /// DBNull.Value, which marshals as a Null variant instead of a null reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) 
        {            
            try
            {
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (FaultException exception)
            {
                // Service faults keep only their message text, without the exception type name.
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // The contract requires sessions, so a new channel needs its own login: the
                // channel is rebuilt, the stored login replayed, and the call tried once more. An
                // exception thrown by this retry propagates as it is, not as a COMException.
                this.InicializaServer();                
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value; 
                }
                return result;
            }
            catch (TimeoutException erTimeOut)
            {
                // Timeouts report the exception type name plus the inactivity message, not the
                // exception's own text.
                throw new COMException(erTimeOut.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                // Any other exception becomes a COMException whose text is the type name directly
                // followed by the message, with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Fetches records from the named provider. COM hands Params over as a single variant, but
        /// the contract takes an object array, so the value is normalized before the call.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null command text is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }
            // DBNull becomes an empty string, which the next step wraps as the only element:
            // DBNull is sent as { "" }, while an array of two values passes through unchanged.
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] paramsArray;
            // Only a real object array is passed through; any other value, including a string or a
            // number, is wrapped in a one-element array.
            if ((Params is object[]) && !(Params is DBNull))
            {
                paramsArray = (object[]) Params;
            }
            else
            {
                paramsArray = new object[1];
                paramsArray[0] = Params;
            }
           
            try
            {
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramsArray, ref OwnerData);                
                // Params is reset to an empty string after the call; the paramsArray the service
                // returns by ref is not passed back to the caller.
                Params = "";
                return result;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // Same rebuild, login and single retry as AS_ApplyUpdates, reusing the array
                // normalized above.
                this.InicializaServer();                
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramsArray, ref OwnerData);                
                Params = "";
                return result;
            }
            catch (TimeoutException erTimeOut)
            {                
                throw new COMException(erTimeOut.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {                
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Sends data to the provider. A non-DBNull value must already be an object array; any
        /// other type makes the cast throw InvalidCastException outside the try block, so that
        /// exception reaches COM without being converted.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] dataArray;
            if (!(Data is DBNull))
            {
                dataArray = (object[]) Data;
            }
            else
            {
                // DBNull is sent as a one-element array holding an empty string.
                dataArray = new object[1];
                dataArray[0] = "";
            }            
            try
            {
                return this.com.AS_DataRequest(ProviderName, dataArray);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // Rebuild the channel, log in again and retry once; the same array is sent again.
                this.InicializaServer();                
                return this.com.AS_DataRequest(ProviderName, dataArray);
            }
            catch (TimeoutException erTimeOut)
            {                
                throw new COMException(erTimeOut.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {                
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Lists the provider names the service exposes, with the same single retry after a
        /// communication failure.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();                
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException erTimeOut)
            {                
                throw new COMException(erTimeOut.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {                
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Reads a provider's parameters; OwnerData travels to the service and back by reference.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();                
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException erTimeOut)
            {
                throw new COMException(erTimeOut.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {                
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Forwards a row request; Row is passed as it is, without the DBNull or array
        /// normalization other methods apply.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();                
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException erTimeOut)
            {                
                throw new COMException(erTimeOut.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {                
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Runs a command on the provider, with Params and OwnerData coming back by reference from
        /// the service.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {                  
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);                
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exCommunication)
            {                
                // A communication failure here is not retried; it is rethrown with only its
                // message.
                throw new COMException(exCommunication.Message); 
            }
            catch (TimeoutException erTimeOut)
            {
                throw new COMException(erTimeOut.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Logs in on the current channel and returns the service's result code, which
        /// InicializaServer takes as success only when it is 0. The input must be an object array.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError) 
        {            
            try
            {
                // Saved before the cast and the call, so the replay data changes even when this
                // login then fails.
                g_data_in = p_data_in;
                object[] dataArray = (object[])p_data_in;

                // The same variable carries the input and then receives the output array from the
                // service.
                int Res = this.com.ProgramLogin(dataArray, out dataArray, out p_txtError);
                p_data_out = dataArray;
                return Res;
                
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException commEx)
            {                
                if (((IClientChannel)this.com).State != CommunicationState.Opened)
                {
                    throw new COMException(commEx.Message);
                }
                else
                {
                    throw new COMException(commEx.Message);
                }
            }
            catch (TimeoutException erTimeOut)
            {                
                // A timeout does not throw: the caller gets 0 as output, the timeout text as error
                // and -1 as result.
                p_data_out = 0;                
                p_txtError = erTimeOut.Message;
                return -1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the channel from the stored host and port and logs in again with the stored
        /// input. It relies on Set_Appserver and ProgramLogin having run earlier; otherwise it
        /// passes null host, port and login data on.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            // A timeout during this login returns -1, so it is thrown like any failed login.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
            {
                // Any nonzero result ends the recovery, so the caller's original call is never
                // retried and this COMException carries the service's error text instead.
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// This must be called first. It remembers both values so the channel can be rebuilt later,
        /// and it aborts any previous channel before replacing it.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host; g_port = port;
            if (this.com != null)
            {
                ((IClientChannel)this.com).Abort();
            }
            // The wrapper's Channel property supplies the typed proxy for this host and port; no
            // login happens here, which callers do separately through ProgramLogin.
            com = new KactusDiscovery.ServiceWrapper<IKGeBscarWCF>(host, port).Channel;
        }

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Passes a general request to the service. DBNull is sent as { "" }, any other input must
        /// be an object array, and the output array comes back through pDataOUT with the integer
        /// result.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT) 
        {
            object[] dataArray;
            if (pDataIN is DBNull)
            {
                dataArray = new object[1];
                dataArray[0] = "";
            }
            else
            {
                dataArray = (object[])pDataIN;
            }

            try
            {
                int Res = this.com.Generic(dataArray, out dataArray);
                pDataOUT = dataArray;
                return Res;
                
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exCommunication)
            {                
                // No channel rebuild here: a communication failure is reported with its type name
                // and the inactivity message.
                throw new COMException(exCommunication.GetType().FullName + this.Message); 
            }
            catch (TimeoutException erTimeOut)
            {                
                throw new COMException(erTimeOut.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {                
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the DateTime the service sends. There is no retry, and each failure becomes a
        /// COMException with two spaces between the type name and the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException fEx)
            {
                throw new COMException(fEx.Message);
            }
            catch (CommunicationException cEx)
            {                
                throw new COMException(cEx.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException erTimeOut)
            {                
                throw new COMException(erTimeOut.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards the program code with no return value; errors are wrapped the same way as in
        /// BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
              
            }
            catch (FaultException fEx)
            {
                throw new COMException(fEx.Message);
            }
            catch (CommunicationException cEx)
            {                
                throw new COMException(cEx.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException erTimeOut)
            {                
                throw new COMException(erTimeOut.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {                
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The program list must be an object array. The cast runs inside the try, so a wrong type
        /// becomes a COMException; the service's output array is handed back through pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, 
                                              out object pDataOUT)
        {
            try
            {
                object[] programsArray = (object[])pArrPrograma;
                object[] pathsArray;

                this.com.BuscarPathProgramaArreglo(programsArray, pStParams, pStTipUsua, pStCodUsua, out pathsArray);
                pDataOUT = pathsArray;

            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exCommunication)
            {                
                throw new COMException(exCommunication.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException erTimeOut)
            {                
                throw new COMException(erTimeOut.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {                
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The input must be an object array; the service's integer result is returned unchanged.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return this.com.GenerarRMT((object[])pDataIN);
                
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exCommunication)
            {                
                throw new COMException(exCommunication.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException erTimeOut)
            {                
                throw new COMException(erTimeOut.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {                
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the input array and returns nothing; a failed cast is wrapped like any other
        /// exception.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                this.com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException fExc)
            {
                throw new COMException(fExc.Message);
            }
            catch (CommunicationException cExc)
            {                
                throw new COMException(cExc.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException erTimeOut)
            {                
                throw new COMException(erTimeOut.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {                
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the input array and returns the service's result code, setting the output array
        /// and error text through the out parameters. These are only assigned when the call
        /// succeeds, since every failure throws.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out Object pDataOUT, out string pStError)
        {
            try     
            {
                object[] dataArray = (object[])pDataIN;
                object[] dataOutArray;

                int iRes = this.com.EjecutarSQL(dataArray, out dataOutArray, out pStError);                
                pDataOUT = dataOutArray;
                return iRes;

            }
            catch (FaultException fExc)
            {
                throw new COMException(fExc.Message);
            }
            catch (CommunicationException cExc)
            {    
                throw new COMException(cExc.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException erTimeOut)
            {
                throw new COMException(erTimeOut.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Closes the channel normally, or aborts it when it is faulted, because Close on a faulted
        /// WCF channel throws. Does nothing if Set_Appserver never ran.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                {
                    ((IClientChannel)this.com).Close();
                }
            }
        }
    }
}
