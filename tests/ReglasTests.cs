/*
 * Tests the rules that KNmInfsi keeps around the calls: how a rejected login and a login against a
 * dropped server come back, how a server fault reaches the caller, how DBNull and scalar Params
 * are sent, and what happens after the server restarts. ReiniciarServidor aborts the host and
 * opens a new one on the same port, so the client's old session is gone while the static provider
 * dictionary survives, which lets a packet stored before a restart be read after it.
 */
using System;
using System.Runtime.InteropServices;
using KNmInfsiBD;
using Xunit;

namespace KNmInfsiBD.Tests
{
    /// <summary>
    /// The rules and error paths that the jobs rest on.
    /// </summary>
    public class ReglasTests : PruebaServidor
    {
        #region Login

        [Fact]
        public void ProgramLogin_rechazado_devuelve_1_con_el_texto_del_servidor()
        {
            KNmInfsi cliente = NuevoCliente();
            object oLogin;
            string stError;
            // An empty user makes the server answer 1 with its text, and the client passes both
            // through.
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "" }, out oLogin, out stError));
            Assert.Equal("Usuario no informado", stError);
        }

        [Fact]
        public void ProgramLogin_sin_servidor_devuelve_0_con_el_error()
        {
            KNmInfsi cliente = Conectar("ana");
            g_host.Abort();
            object oLogin;
            string stError;
            // After the host is aborted, the test expects a result of 0 with oLogin 0 and a
            // non-empty error, so 0 alone does not mean success and stError must be checked too.
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana" }, out oLogin, out stError));
            Assert.Equal(0, oLogin);
            Assert.False(string.IsNullOrEmpty(stError));
        }

        [Fact]
        public void Llamada_sin_login_llega_como_COMException_con_el_texto_del_servidor()
        {
            KNmInfsi cliente = NuevoCliente();
            object oSalida;
            COMException ex = Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out oSalida));
            // The FaultException thrown by ValidarLogin reaches the caller as a COMException whose
            // message carries the server's text.
            Assert.Contains("Sesion sin login: Generic", ex.Message);
        }

        #endregion

        #region Parametros

        [Fact]
        public void AS_GetRecords_envia_DBNull_y_escalar_como_arreglo_y_devuelve_Params_vacio()
        {
            Midas.IAppServer appServer = Conectar("ana");
            object owner = null;
            int iErrores;
            appServer.AS_ApplyUpdates("dspReglas", new byte[] { 5 }, -1, out iErrores, ref owner);

            int iRegistros;
            // Both a DBNull and a scalar 5 in Params are expected to work the same way, and Params
            // comes back as "" after each call.
            object oParams = DBNull.Value;
            Assert.Equal(new byte[] { 5 }, appServer.AS_GetRecords("dspReglas", -1, out iRegistros, 0, null, ref oParams, ref owner));
            Assert.Equal("", oParams);

            oParams = 5;
            Assert.Equal(new byte[] { 5 }, appServer.AS_GetRecords("dspReglas", -1, out iRegistros, 0, null, ref oParams, ref owner));
            Assert.Equal("", oParams);
        }

        [Fact]
        public void DBNull_se_envia_como_arreglo_vacio()
        {
            KNmInfsi cliente = Conectar("ana");
            // An empty Data array joins to "", so the empty string shows that nothing was sent.
            Assert.Equal("", cliente.AS_DataRequest("dspDatos", DBNull.Value));
            object oSalida;
            // The server echoes its input and returns its length, so 1 and { "" } mean that it
            // received a single empty-string element.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out oSalida));
            Assert.Equal(new object[] { "" }, oSalida);
        }

        #endregion

        #region Reconexion

        [Fact]
        public void Reconexion_repite_el_login_en_una_sesion_nueva()
        {
            KNmInfsi cliente = Conectar("ana");
            object owner = null;
            int iErrores;
            // The packet goes into the static dictionary, so it is still there after the restart
            // below.
            cliente.AS_ApplyUpdates("dspReconexion", new byte[] { 3 }, -1, out iErrores, ref owner);

            ReiniciarServidor();
            int iRegistros;
            object oParams = DBNull.Value;
            // The old session is lost on restart, yet the read is expected to succeed, which shows
            // that the client logs in again on a new session and returns { 3 }.
            Assert.Equal(new byte[] { 3 }, cliente.AS_GetRecords("dspReconexion", -1, out iRegistros, 0, null, ref oParams, ref owner));

            ReiniciarServidor();
            // After a second restart the same client is expected to fail with a COMException
            // rather than reconnect again.
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
        }

        /// <summary>
        /// Under Mono a dropped server first shows as a timeout: the server may have run the call,
        /// so the update and the statement are reported and not sent again.
        /// </summary>
        [Fact]
        public void Tiempo_agotado_no_reenvia_AS_ApplyUpdates_ni_EjecutarSQL()
        {
            KNmInfsi cliente = Conectar("ana");
            object owner = null;
            int iErrores;
            cliente.AS_ApplyUpdates("dspTiempo", new byte[] { 1 }, -1, out iErrores, ref owner);

            ReiniciarServidor();
            // The message begins with the exception's type name, so StartsWith picks out a
            // timeout.
            COMException ex = Assert.Throws<COMException>(() => cliente.AS_ApplyUpdates("dspTiempo", new byte[] { 2 }, -1, out iErrores, ref owner));
            Assert.StartsWith("System.TimeoutException", ex.Message);
            int iRegistros;
            object oParams = DBNull.Value;
            // Reading back { 1 } through a fresh connection shows that the { 2 } update was not
            // sent again after the timeout.
            Assert.Equal(new byte[] { 1 }, Conectar("ana").AS_GetRecords("dspTiempo", -1, out iRegistros, 0, null, ref oParams, ref owner));

            cliente = Conectar("ana");
            ReiniciarServidor();
            object oSalida;
            string stError;
            // EjecutarSQL keeps the same rule: after the timeout the statement is reported and not
            // sent again.
            ex = Assert.Throws<COMException>(() => cliente.EjecutarSQL(new object[] { "SELECT 1" }, out oSalida, out stError));
            Assert.StartsWith("System.TimeoutException", ex.Message);
        }

        [Fact]
        public void Reconexion_con_login_rechazado_lanza_el_error_del_login()
        {
            KNmInfsi cliente = NuevoCliente();
            object oLogin;
            string stError;
            // The rejected login's result is ignored on purpose so that the client holds an empty
            // user for the reconnection.
            cliente.ProgramLogin(new object[] { "" }, out oLogin, out stError);

            ReiniciarServidor();
            int iRegistros;
            object oParams = DBNull.Value;
            object owner = null;
            COMException ex = Assert.Throws<COMException>(() => cliente.AS_GetRecords("dspReconexion", -1, out iRegistros, 0, null, ref oParams, ref owner));
            // The reconnection repeats the login with the same empty user, so the login's own text
            // becomes the whole exception message.
            Assert.Equal("Usuario no informado", ex.Message);
        }

        #endregion
    }
}
