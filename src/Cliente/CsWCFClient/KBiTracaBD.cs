/*
 * Exposes a COM-creatable client object that forwards each call from the COM side to a sessionful
 * WCF service channel and reports errors to COM as COMException. Set_Appserver must run first,
 * because it builds the channel and records the server and port. ProgramLogin then stores its
 * input, so that InicializaServer can later rebuild the channel and repeat the same login. The
 * AppServer-style reads, EjecutarSQL and AS_ApplyUpdates catch a dropped channel, reconnect and
 * repeat the request once, while the other methods only report the failure with the inactivity
 * text. COM variants are cast to the object[] the service expects, and DBNull is replaced by a
 * one-element array holding an empty string.
 */
using System;
using System.ServiceModel;
using KBiTracaBD;
using KBiTracaBD.ServiceReference;
using System.Runtime.InteropServices;


namespace KBiTracaBD
{
    /// <summary>
    /// COM contract for the operations outside Midas.IAppServer. The fixed GUID and member order
    /// define the interface that COM clients bind to, so reordering or changing the members changes
    /// what those clients see.
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("FB9A4B23-5D93-4C93-9B2B-405A1E46D4F2")]
    public interface IKBiTraca
    {
        /// <summary>
        /// Must be called before any other member, because it creates the channel that they all
        /// use.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStPuerto);
        /// <summary>
        /// Returns the service's login result. The input is kept so the same login can be replayed
        /// after a reconnect.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

    }
    /// <summary>
    /// AutoDual exposes every public member, including the Midas.IAppServer ones, to both
    /// early-bound and late-bound COM clients. The ProgId lets a client create the object by name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [GuidAttribute("FD47BADE-6DFF-4978-A662-57739915CDDE")]
    [ProgId("KBiTracaBD.KBiTraca")]
    public class KBiTraca : IKBiTraca, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy created by Set_Appserver and null until then. A forwarding call made
        /// before Set_Appserver throws NullReferenceException inside its try block, and the general
        /// catch turns that into a COMException.
        /// </summary>
        private global::KBiTracaBD.ServiceReference.IKBiTracaWCF com;
        /// <summary>
        /// Login input stored by ProgramLogin so that InicializaServer can send the same login
        /// again after it rebuilds the channel.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        /// <summary>
        /// Holds the error text from the replayed login. When that login returns 1, this text
        /// becomes the COMException message.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Server and port are kept here so that InicializaServer can rebuild the channel without
        /// the caller supplying them again.
        /// </summary>
        private string g_servidor;
        private string g_puerto;

        /// <summary>
        /// Sends the delta to the service. A null reply is turned into DBNull.Value, so the COM
        /// caller receives a Null variant rather than an empty reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object receive;
            
            try
            {
                receive=com.AS_ApplyUpdates(ProviderName,Delta, MaxErrors, out ErrorCount,ref OwnerData);
                if (receive == null)
                    return DBNull.Value;
                return receive;
            }
            catch (FaultException fex) { throw new COMException(fex.Message); }
            catch (CommunicationException) //Error para detectar que el canal esta caido
            {
                // Rebuilds the channel, logs in again and repeats the call once. An exception from
                // this repeat is not caught by the sibling catch clauses and propagates unchanged.
                InicializaServer();
                receive = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (receive == null)
                    return DBNull.Value;
                return receive;
            }
            catch (TimeoutException tex)	//Error para detectar que la session finalizó por tiempo de espera
            {
                // Re-establishes the session for later calls but does not repeat this request. The
                // caller gets the exception type name followed by the inactivity message.
                InicializaServer();
                throw new COMException(tex.GetType().FullName + this.Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Spanish text appended to timeout and channel errors, telling the user the inactivity
        /// time was exceeded and to sign in again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Normalizes arguments before the call. For example, Params = DBNull becomes "", which is
        /// then sent as new object[]{""}, while Params = object[]{1, 2} is sent unchanged. A null
        /// CommandText is sent as "".
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            if (Params is System.DBNull)
                Params = "";

            object[] obj;

            // The service signature takes object[], so a scalar parameter is wrapped in a
            // one-element array.
            if ((Params is object[]) && !(Params is System.DBNull))
                obj = (object[])Params;
            else
            {
                obj = new object[1];
                obj[0] = Params;
            }
            try
            {
                 object dataout;
                 dataout = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj, ref OwnerData);
                 // Params is reset to an empty string after the call, so values the service writes
                 // back into obj are not returned to the COM caller.
                 Params = "";
                 return dataout;
            }
            catch (FaultException fex) { throw new COMException(fex.Message); }
            catch (CommunicationException) //Error para detectar que el canal esta caido
            {
                InicializaServer();
                object dataout;
                dataout = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj, ref OwnerData);
                Params = "";
                return dataout;
            }
            catch (TimeoutException)//Error para detectar que la session finalizó por tiempo de espera
            {
                // Unlike most methods, a timeout here also reconnects and repeats the request
                // once.
                InicializaServer();
                 object dataout;
                dataout = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj, ref OwnerData);
                 Params = "";
                 return dataout;
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// DBNull becomes {""}. Any other value must already be an object[]: the cast runs before
        /// the try, so a wrong type surfaces as an unwrapped InvalidCastException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] dataIn;
            if (!(Data is System.DBNull))
                dataIn = (object[])Data;
            else
            {
                dataIn = new object[1];
                dataIn[0] = "";
            }
            try
            {
                object receive;
                receive = com.AS_DataRequest(ProviderName, dataIn);
                return receive;

            }
            catch (FaultException fex) { throw new COMException(fex.Message); }
            catch (CommunicationException)	//Error para detectar que el canal esta caido
            {
                InicializaServer();
                object receive;
                receive = com.AS_DataRequest(ProviderName, dataIn);
                return receive;
            }
            catch (TimeoutException tex)	//Error para detectar que la session finalizó por tiempo de espera
            {
                // A timeout here does not reconnect; only the type name and the inactivity message
                // are reported.
                throw new COMException(tex.GetType().FullName + this.Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Asks the service for its provider names. On a dropped channel it reconnects and asks
        /// once more.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                object receive;
                receive = com.AS_GetProviderNames();
                return receive;
            }
            catch (FaultException fex) { throw new COMException(fex.Message); }
            catch (CommunicationException) //Error para detectar que el canal esta caido
            {
                InicializaServer();
                object receive;
                receive = com.AS_GetProviderNames();
                return receive;
            }
            catch (TimeoutException tex) //Error para detectar que la session finalizó por tiempo de espera
            {
                throw new COMException(tex.GetType().FullName + this.Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Forwards the provider's parameter request. OwnerData travels both ways through the ref
        /// parameter.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                object receive;
                receive = com.AS_GetParams(ProviderName, ref OwnerData);
                return receive;
            }
            catch (FaultException fex) { throw new COMException(fex.Message); }
            catch (CommunicationException) //Error para detectar que el canal esta caido
            {
                InicializaServer();
                object receive;
                receive = com.AS_GetParams(ProviderName, ref OwnerData);
                return receive;
            }
            catch (TimeoutException tex)  //Error para detectar que la session finalizó por tiempo de espera
            {
                throw new COMException(tex.GetType().FullName + this.Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Forwards a row request with its RequestType unchanged. On a dropped channel it retries
        /// once after reconnecting.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                object receive;
                receive = com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
                return receive;
            }
            catch (FaultException fex) { throw new COMException(fex.Message); }
            catch (CommunicationException) //Error para detectar que el canal esta caido
            {
                InicializaServer();
                object receive;
                receive = com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
                return receive;
            }
            catch (TimeoutException tex) //Error para detectar que la session finalizó por tiempo de espera
            {
                throw new COMException(tex.GetType().FullName + this.Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Has no reconnect path: a dropped channel is reported with the exception message only,
        /// and the command is not repeated.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fex) { throw new COMException(fex.Message); }
            catch (CommunicationException ex)//Error para detectar que el canal esta caido
            {

                throw new COMException(ex.Message);
            }
            catch (TimeoutException tex) //Error para detectar que la session finalizó por tiempo de espera
            {
                throw new COMException(tex.GetType().FullName + this.Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Rebuilds the channel from the stored server and port and replays the stored login; a
        /// login result of 1 is treated as failure. It relies on earlier Set_Appserver and
        /// ProgramLogin calls having filled the fields. If the replayed login hits a channel or
        /// timeout error, ProgramLogin returns 0, so this method returns normally and the caller's
        /// retry still runs.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            // Each call creates a new proxy for the given server and port and replaces the one
            // held in com.
            com = new KactusDiscovery.ServiceWrapper<KBiTracaBD.ServiceReference.IKBiTracaWCF>(pStServidor,pStPuerto).Channel;
          }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so a later replay reuses exactly what the
                // caller sent even if this attempt fails.
                g_data_in = p_data_in;
                // The input must be an object[]. Any other type throws InvalidCastException, which
                // is reported as COMException.
                object[] data_in = (object[])p_data_in;
                object[] data_out;
                int receive = com.ProgramLogin(data_in, out data_out, out p_txtError);
                p_data_out = data_out;
                return receive;

            } catch (FaultException fex) { throw new COMException(fex.Message); }

            catch (CommunicationException ex)	//Error para detectar que el canal esta caido
            {
                // Channel and timeout failures are returned rather than thrown: the result is 0,
                // the output is 0, and the exception text is placed in p_txtError.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)	//Error para detectar que la session finalizó por tiempo de espera
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex) { throw new COMException(ex.Message); }
        } 

        /// <summary>
        /// DBNull is replaced by {""}. Any other input is cast to object[] outside the try, so a
        /// wrong type escapes as InvalidCastException.
        /// </summary>
        public int Generic( object pDataIN, out object pDataOUT)
        {
            object[] data_in;
            if (pDataIN is System.DBNull  ) 
            {
                 data_in = new object[1];
                data_in[0] = "";
            }
            else
            {
                data_in = (object[])pDataIN;
            }
            try
            {
                object[] data_out;
                int receive = com.Generic(data_in, out data_out);
                pDataOUT = data_out;
                return receive;

            }
            catch (FaultException fex) { throw new COMException(fex.Message); }
            catch (CommunicationException ex)	//Error para detectar que el canal esta caido
            {
                // A dropped channel is not reconnected here; the caller sees the exception type
                // name followed by the inactivity message.
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (TimeoutException tex)	//Error para detectar que la session finalizó por tiempo de espera
            {
                throw new COMException(tex.GetType().FullName + this.Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        } 

        /// <summary>
        /// On a dropped channel it reconnects and repeats the SQL request once. On a timeout it
        /// reconnects but still throws, so the next call starts on the fresh session.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                 // The cast sits inside the try, so a wrong input type is reported as a
                 // COMException that carries the type name.
                 object[] data_in = (object[])pDataIN;
                object[] data_out;
                int receive = com.EjecutarSQL(data_in, out data_out, out pStError);
                pDataOUT = data_out;
                return receive;
            }
            catch (FaultException fex) { throw new COMException(fex.Message); }
            catch (CommunicationException)	//Error para detectar que el canal esta caido
            {
                InicializaServer();
                object[] data_in = (object[])pDataIN;
                object[] data_out;
                int receive = com.EjecutarSQL(data_in, out data_out, out pStError);
                pDataOUT = data_out;
                return receive;
            }
            catch (TimeoutException tex)	//Error para detectar que la session finalizó por tiempo de espera
            {
                InicializaServer();
                throw new COMException(tex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        } 

        /// <summary>
        /// Returns the service's date and time as received. Channel and timeout failures carry the
        /// inactivity message.
        /// </summary>
        public System.DateTime BuscarFechaServidor()
        {
            try
            {

                DateTime receive = com.BuscarFechaServidor();
                return receive;

            }
            catch (FaultException fex) { throw new COMException(fex.Message); }
            catch (CommunicationException ex)	//Error para detectar que el canal esta caido
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException tex)	//Error para detectar que la session finalizó por tiempo de espera
            {
                throw new COMException(tex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }

        } 

        /// <summary>
        /// Forwards the program code to the service, with no reply and no reconnect.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg) 
        {
            try
            {
                
               
                com.ActualizarSalidas(pStCodProg);

            }
            catch (FaultException fex) { throw new COMException(fex.Message); }
            catch (CommunicationException ex)	//Error para detectar que el canal esta caido
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)	//Error para detectar que la session finalizó por tiempo de espera
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// The program list must be an object[]. The service's output array is returned through
        /// pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT) 
        {
            try
            {
                object[] data_in = (object[])pArrPrograma;
                 object[] data_out;
                com.BuscarPathProgramaArreglo(data_in, pStParams, pStTipUsua, pStCodUsua, out data_out);
                pDataOUT = data_out;

            }
            catch (FaultException fex) { throw new COMException(fex.Message); }
            catch (CommunicationException ex)	//Error para detectar que el canal esta caido
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)	//Error para detectar que la session finalizó por tiempo de espera
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        } 

        /// <summary>
        /// Returns the service's integer result unchanged. The input must be an object[].
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] data_in = (object[])pDataIN;
                int receive = com.GenerarRMT(data_in);
                return receive;
            }
            catch (FaultException fex) { throw new COMException(fex.Message); }
            catch (CommunicationException ex)	//Error para detectar que el canal esta caido
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)	//Error para detectar que la session finalizó por tiempo de espera
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// Sends the input array to the service and returns nothing. Failures are reported as
        /// COMException.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] data_in = (object[])pDataIN;
                com.AsignaEmpresa(data_in);

            }
            catch (FaultException fex) { throw new COMException(fex.Message); }
            catch (CommunicationException ex)	//Error para detectar que el canal esta caido
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)	//Error para detectar que la session finalizó por tiempo de espera
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }
        
        /// <summary>
        /// Closing a faulted WCF channel throws, so a faulted channel is aborted instead. A channel
        /// in any other state is closed normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
    }

}
