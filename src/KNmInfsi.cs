/*
 * Bridges COM clients of the Midas app server interface to a sessionful WCF service. Each public
 * method converts its variant arguments to the contract's types, forwards them through one proxy,
 * and turns WCF errors into COMException. Set_Appserver must run first to build the proxy.
 * ProgramLogin then keeps its input so that a dropped channel can be rebuilt and the session
 * logged in again. Several methods handle a CommunicationException by reconnecting through
 * InicializaServer and repeating the call once, while the others report the inactivity message
 * instead. Dispose closes or aborts the channel depending on its state.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using KactusDiscovery;

namespace KNmInfsiBD
{
    //<summary>
    // SE DEFINE COMO LA CLASE PUBLICA ES EL MODULO QUE PERMITE PARA ACCEDER
    // EN MIDAS SE CREA CON ESTA DLL LA INSTANCIA APSERVER
    //</summary>
	[ClassInterface(ClassInterfaceType.AutoDual),Guid("25C255B0-4D54-4F8C-A576-BC2DACC5CCAC")]
    [ComVisible(true), ProgId("KNmInfsiBD.KNmInfsi")]
	public class KNmInfsi : IKNmInfsi, Midas.IAppServer, IDisposable

    {
        /// <summary>
        /// Inactivity text added after the exception type name on timeouts and, in the non-Midas
        /// methods, on dropped channels. The Midas methods join the two with no separator, and the
        /// others put two spaces between them.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Proxy to the sessionful service, null until Set_Appserver runs; Set_Appserver and
        /// Dispose cast it to IClientChannel to abort or close it.
        /// </summary>
        private KNmInfsiBD.ServiceReference.IAppServiceContract com;

        //<summary>
        // DEFINICION PARA RECUPERAR INFORMACION DE USUARIO EN CASO DE CAIDA DE CONEXION CON EL SERVIDOR
        //</summary>
        object g_data_in;
        /// <summary>
        /// Together with the next field, receives the outputs of the reconnection login in
        /// InicializaServer; both are overwritten on each reconnect and never passed back to a
        /// caller.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Last server and port given to Set_Appserver, reused by InicializaServer to rebuild the
        /// proxy after a dropped channel.
        /// </summary>
        string g_servidor;
        string g_puerto; 
        /// <summary>
        /// Rebuilds the proxy from the stored endpoint and replays the last ProgramLogin input,
        /// because the contract requires a session and a new channel starts one that is not logged
        /// in. A login result of 1 throws with the server's error text. Any other value lets the
        /// caller go on to its retry, including the 0 that ProgramLogin returns on a channel or
        /// timeout failure.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            int Retorno;
            Retorno = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            if (Retorno == 1)
            {
                throw new COMException(g_Txterror);
            }
        }


        //<summary>
        // SUB-RUTINA PARA CARGAR PARAMETROS DE CONEXION CON EL SERVIDOR 
        // ADEMAS SE CARGA LOS ACCESOSO HACIA LOS METODOS REMOTOS QUE FIGURAN EN EL FORMULARIO WCF EN EL SERVIDOR
        //</summary>
        #region LOGING
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {

            // Stored before the proxy is built, so that InicializaServer reconnects to the same
            // endpoint.
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            // Replaces the proxy on every call, aborting the previous one. Later calls and
            // reconnections use only the newest one.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            com  = new ServiceWrapper<KNmInfsiBD.ServiceReference.IAppServiceContract>(pStServidor, pStPuerto).Channel;
        }
        #endregion LOGIN

        //<summary>
        // EN ESTA SECCION SE INICIA CON LA METODOLOGIA MIDAS
        //</summary>
        #region Metodos Midas

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {

            try
            {

                object oReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop marshals as a null
                // variant rather than an empty one.
                if (oReturn == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return oReturn;
                }

            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so this handler must stay
                // above the next one; otherwise service faults would trigger a reconnect.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) //"Canal" fuera de servicio
            {
                // Reconnects and sends the same delta once more. An exception from this retry is
                // thrown inside the catch block, so the sibling handlers below do not wrap it.
                InicializaServer();
                object oReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (oReturn == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return oReturn;
                }
            }
            catch (TimeoutException ex)
            {
               // The server may already have applied the delta, so a timeout is reported and the
               // delta is not sent again.
               throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Any other failure, such as a null proxy before Set_Appserver, is reported as the
                // exception type name followed directly by its message.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Normalises the COM arguments for the contract, which takes the parameters as an object
        /// array passed by reference.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            #region Validacion de Nulos
            // A null command text is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }

            // DBNull parameters become an empty string, which the next step wraps, so they reach
            // the server as a one-element array holding "".
            if (Params is System.DBNull)
            {

                Params = "";
            }
            #endregion
            object[] iPARAM_IN;
            // An object array is passed as it is, and any other value is wrapped, so Params of 5
            // is sent as [5].
            if (Params is object[] && !(Params is System.DBNull))
            {
                iPARAM_IN = (object[])(Params);
            }
            else
            {
                iPARAM_IN = new object[1];
                iPARAM_IN[0] = Params;
            }

            try
            {
                object oReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref iPARAM_IN, ref OwnerData);
                // Params is replaced with an empty string, so values the server writes back into
                // iPARAM_IN do not reach the caller.
                Params = "";
                return oReturn;
               
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) //"Canal" fuera de servicio
            {
                InicializaServer();
                object oReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref iPARAM_IN, ref OwnerData);
                Params = "";
                return oReturn;
            }
            catch (TimeoutException ex)
            {
                // Only here among the Midas methods does a timeout also reconnect and repeat the
                // request once.
                InicializaServer();
                object oReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref iPARAM_IN, ref OwnerData);
                Params = "";
                return oReturn;
                
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }
   

        public object AS_DataRequest(string ProviderName, object Data)
        {

            object[] iPARAM_IN;
            // Any value other than DBNull is cast to object[] before the try block, so a non-array
            // value escapes as an InvalidCastException that no handler below wraps. A null Data
            // passes the check and is sent as a null array, and DBNull is sent as [""].
            if (!(Data is System.DBNull))
            {

                iPARAM_IN = (object[])(Data);
            }
            else
            {
                iPARAM_IN = new object[1];
                iPARAM_IN[0] = "";

            }
            try
            {
               
                return com.AS_DataRequest(ProviderName, iPARAM_IN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) //"Canal" fuera de servicio
            {
                // Reconnects and repeats the request once with the same array.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, iPARAM_IN);
            }
            catch (TimeoutException ex)
            {
                // A timeout is reported and not retried; the caller gets the exception type name
                // followed by the inactivity text.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {


            try
            {
               
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) //"Canal" fuera de servicio
            {
                // The request has no arguments, so the retry after reconnecting sends exactly the
                // same call.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {

            try
            {

                // OwnerData goes to the server and back by reference, and after a dropped channel
                // the retry passes the same variable.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) //"Canal" fuera de servicio
            {
               InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {

            try
            {
                
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) //"Canal" fuera de servicio
            {
                // Row and OwnerData are forwarded unchanged to the retry after reconnecting.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {

            try
            {

                // Params and OwnerData pass straight through, whereas AS_GetRecords wraps Params
                // into an array.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) //"Canal" fuera de servicio
            {
                // A dropped channel is not reconnected here. The error carries only the WCF
                // message, without the exception type name, and the proxy is left as it is.
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion Metodos Midas


        //<summary>
        // TODOS LOS DEFINIDO EN LA DLL SOPORTA COMO PARAMETROS DE ENTRADA UNA VARIABLE OBJETO 
        // EL CUAL TIENE INCLUIDO UN VECTOR DE N-PARAMETROS PARA DEFINIR CON LA VARIABLE EN ESPECIFICO
        // PARA EL USO DE CADA METODO Y/O CONSULTA EN LOS DLL
        //</summary>
        #region GENERIC-RULES

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {

            try
            {
                // The input is stored before the cast, so even an input that fails the cast
                // becomes the one that InicializaServer replays.
                g_data_in = p_data_in; // reserva la variable de entrada para 
                // proceso de reconexion cuando se pierde comunicación con el server
                object[] i_data_in = (object[])(p_data_in); // Solicita la interface para la obtencion de los N parametros
                object[] o_data_out;
                int intReturn = com.ProgramLogin(i_data_in, out o_data_out, out p_txtError);
                p_data_out = o_data_out;
                return intReturn;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                // A channel failure or timeout does not throw here. It returns 0, sets the output
                // to a boxed 0 and passes back the WCF message; because InicializaServer throws
                // only on 1, a failed reconnection login does not stop the retry.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception ex)
            {
                // Other failures, including a non-array input, are wrapped with the message only.
                throw new COMException(ex.Message);
            }


        }

        /// <summary>
        /// Sends DBNull input as [""]. Any other value is cast to object[] outside the try block,
        /// so a non-array input escapes as an InvalidCastException.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] iPARAM_IN;
            //validar si es DBnull;
            if (pDataIN is System.DBNull)
            {
                iPARAM_IN = new object[1];
                iPARAM_IN[0] = "";

            }
            else
            {
                iPARAM_IN = (object[])(pDataIN);
            }
            
            
            try
            {
                object[] iPARAM_OUT;
                int intReturn = com.Generic(iPARAM_IN, out iPARAM_OUT);
                pDataOUT = iPARAM_OUT;
                return intReturn;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) //"Canal" fuera de servicio
            {
                // There is no reconnect here: a dropped channel and a timeout both report the type
                // name followed by the inactivity text.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion GENERIC-RULES

        //<summary>
        //  ESTOS METODOS SON INVOCADOS POR LIBRERIAS REMOTAS QUE SE TIENEN EN EL PROYECTO DE KNmValidaKactus
        //</summary>
        #region Métodos implementados de IKIPInfsIncVnt
        public DateTime BuscarFechaServidor()
        {
            try
            {
              
                // Returns the server's clock as sent, with no reconnect. A service fault gives
                // only its message, while the channel, timeout and other paths give the type name,
                // two spaces and a message.
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) //"Canal" fuera de servicio
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
               
                // Sends only the program code, and errors are reported as in BuscarFechaServidor.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) //"Canal" fuera de servicio
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {

            try
            {
                object[] iPARAM_OUT;
                object[] iPARAM_IN;
                // The cast is inside the try, so a non-array pArrPrograma is reported as
                // System.InvalidCastException, two spaces and its message.
                iPARAM_IN = (object[])(pArrPrograma);
                com.BuscarPathProgramaArreglo(iPARAM_IN, pStParams, pStTipUsua, pStCodUsua, out iPARAM_OUT);
                // pDataOUT is assigned only on success; every catch path throws, so callers never
                // read it after an error.
                pDataOUT = iPARAM_OUT;
               
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) //"Canal" fuera de servicio
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {

                object[] iPARAM_IN;
                iPARAM_IN = (object[])(pDataIN);
                
                // Returns the server's integer result unchanged, and a dropped channel is reported
                // rather than reconnected.
                return com.GenerarRMT(iPARAM_IN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) //"Canal" fuera de servicio
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {

            try
            {

                object[] iPARAM_IN;
                iPARAM_IN = (object[])(pDataIN);

                // Forwards the array and returns nothing; a dropped channel is reported with the
                // inactivity text rather than reconnected.
                com.AsignaEmpresa(iPARAM_IN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) //"Canal" fuera de servicio
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// One of the few non-Midas methods that reconnects, on a dropped channel. A timeout is
        /// reported with the inactivity message.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] iPARAM_OUT;
                object[] iPARAM_IN;
                iPARAM_IN = (object[])(pDataIN);
                // pStError is filled by the server here; on the dropped-channel path it comes from
                // the repeated call instead.
                int intReturn = com.EjecutarSQL(iPARAM_IN, out iPARAM_OUT, out pStError);
                pDataOUT = iPARAM_OUT;
                return intReturn;
               
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) //"Canal" fuera de servicio
            {
                
                // Logs in again with the stored login input, casts the input once more and repeats
                // the statement once. A failure in this retry leaves the catch block without being
                // wrapped.
                InicializaServer();
                object[] iPARAM_OUT;
                object[] iPARAM_IN;
                iPARAM_IN = (object[])(pDataIN);
                int intReturn = com.EjecutarSQL(iPARAM_IN, out iPARAM_OUT, out pStError);
                pDataOUT = iPARAM_OUT;
                return intReturn;

            }
            catch (TimeoutException ex)
            {
                // The server may already have run the statement, so it is not executed again.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A faulted channel is aborted, because Close on a faulted WCF channel throws; otherwise
        /// Close ends the session gracefully.
        /// </summary>
        public void Dispose()
        {
           
            if (this.com != null)
            {
                IClientChannel channel = (IClientChannel)this.com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }

    }
}
