/*
 * Tests each KNmInfsi operation end to end against ServicioKNmInfsi, which the PruebaServidor base
 * opens in-process on a fixed loopback port before every test and aborts afterwards. Most tests
 * get their client from Conectar, which logs in first, because the server refuses every call but
 * ProgramLogin on a session with no user. The MIDAS tests use the client through Midas.IAppServer,
 * and the rest call KNmInfsi directly. The expected values follow from the server echoing,
 * counting or storing what each call sends.
 */
using System;
using System.Runtime.InteropServices;
using KNmInfsiBD;
using Xunit;

namespace KNmInfsiBD.Tests
{
    /// <summary>
    /// One test a job, driven as the MIDAS client drives KNmInfsi.
    /// </summary>
    public class KNmInfsiTests : PruebaServidor
    {
        #region Login y Midas

        [Fact]
        public void ProgramLogin_devuelve_los_datos_del_servidor()
        {
            // NuevoCliente does not log in, which is fine here because ProgramLogin is the one
            // call the server accepts on a fresh session.
            KNmInfsi cliente = NuevoCliente();
            object oLogin;
            string stError;
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana" }, out oLogin, out stError));
            // The server answers { user, DateTime.Now }, so this checks that the array comes back
            // as object[] with a DateTime still in its second slot.
            object[] datos = (object[])oLogin;
            Assert.Equal("ana", datos[0]);
            Assert.IsType<DateTime>(datos[1]);
            Assert.Equal("", stError);
        }

        [Fact]
        public void AS_ApplyUpdates_y_AS_GetRecords_devuelven_el_paquete()
        {
            Midas.IAppServer appServer = Conectar("ana");
            byte[] paquete = { 9, 8, 7 };
            object owner = null;
            int iErrores;
            // The server's AS_ApplyUpdates returns null, yet the client is expected to hand back
            // DBNull.Value.
            Assert.Same(DBNull.Value, appServer.AS_ApplyUpdates("dspPaquete", paquete, -1, out iErrores, ref owner));
            Assert.Equal(0, iErrores);

            int iRegistros;
            object oParams = new object[] { 1 };
            // The packet is found under the name it was stored under, so it comes back byte for
            // byte and RecsOut is 1; an unknown name would give null and 0.
            Assert.Equal(paquete, appServer.AS_GetRecords("dspPaquete", -1, out iRegistros, 0, "", ref oParams, ref owner));
            Assert.Equal(1, iRegistros);
        }

        [Fact]
        public void AS_GetProviderNames_lista_los_proveedores()
        {
            Midas.IAppServer appServer = Conectar("ana");
            object owner = null;
            int iErrores;
            appServer.AS_ApplyUpdates("dspNombres", new byte[] { 1 }, -1, out iErrores, ref owner);
            // The provider dictionary is static, so names stored by earlier tests in the same
            // process outlive each host restart; hence Contains rather than an exact list.
            Assert.Contains("dspNombres", ((string)appServer.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void AS_GetParams_devuelve_OwnerData()
        {
            Midas.IAppServer appServer = Conectar("ana");
            object owner = "propietario";
            Assert.Equal("propietario", appServer.AS_GetParams("dspParams", ref owner));
        }

        [Fact]
        public void AS_DataRequest_une_los_datos()
        {
            Midas.IAppServer appServer = Conectar("ana");
            // The server joins the Data elements with commas, so { "a", 2 } becomes "a,2".
            Assert.Equal("a,2", appServer.AS_DataRequest("dspDatos", new object[] { "a", 2 }));
        }

        [Fact]
        public void AS_RowRequest_devuelve_la_fila()
        {
            Midas.IAppServer appServer = Conectar("ana");
            object owner = null;
            Assert.Equal(7, appServer.AS_RowRequest("dspFila", 7, 1, ref owner));
        }

        [Fact]
        public void AS_Execute_ejecuta_el_comando()
        {
            Midas.IAppServer appServer = Conectar("ana");
            object oParams = 5;
            object owner = "propietario";
            // Capturing the console works only because the server runs in this process and writes
            // through the same Console.Out.
            string consola = CapturarConsola(() => appServer.AS_Execute("dspEjecutar", "DELETE FROM T", ref oParams, ref owner));
            Assert.Contains("AS_Execute dspEjecutar: DELETE FROM T", consola);
            // AS_Execute leaves both ref arguments untouched, so they must come back with the
            // values sent.
            Assert.Equal(5, oParams);
            Assert.Equal("propietario", owner);
        }

        #endregion

        #region Metodos de IKNmInfsi

        [Fact]
        public void Generic_devuelve_los_datos()
        {
            KNmInfsi cliente = Conectar("ana");
            object oSalida;
            // Generic returns the element count, here 2, and echoes the array unchanged.
            Assert.Equal(2, cliente.Generic(new object[] { "a", "b" }, out oSalida));
            Assert.Equal(new object[] { "a", "b" }, oSalida);
        }

        [Fact]
        public void BuscarFechaServidor_devuelve_la_fecha()
        {
            KNmInfsi cliente = Conectar("ana");
            DateTime antes = DateTime.Now;
            DateTime fecha = cliente.BuscarFechaServidor();
            // Client and server share one clock here, so one second of slack on each side covers
            // timer granularity.
            Assert.InRange(fecha, antes.AddSeconds(-1), DateTime.Now.AddSeconds(1));
        }

        [Fact]
        public void ActualizarSalidas_llega_con_el_usuario()
        {
            KNmInfsi cliente = Conectar("ana");
            string consola = CapturarConsola(() => cliente.ActualizarSalidas("PRG01"));
            // The user given at login is kept in the session, so the server can print "ana"
            // without it being sent again.
            Assert.Contains("ActualizarSalidas PRG01 usuario ana", consola);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_devuelve_el_arreglo()
        {
            KNmInfsi cliente = Conectar("ana");
            object oSalida;
            cliente.BuscarPathProgramaArreglo(new object[] { "PRG01", "PRG02" }, "", "A", "ana", out oSalida);
            Assert.Equal(new object[] { "PRG01", "PRG02" }, oSalida);
        }

        [Fact]
        public void GenerarRMT_cuenta_los_datos()
        {
            KNmInfsi cliente = Conectar("ana");
            // GenerarRMT returns the number of elements sent, so three items give 3.
            Assert.Equal(3, cliente.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresa_llega_al_servidor()
        {
            KNmInfsi cliente = Conectar("ana");
            string consola = CapturarConsola(() => cliente.AsignaEmpresa(new object[] { "EMP01" }));
            Assert.Contains("AsignaEmpresa EMP01", consola);
        }

        [Fact]
        public void EjecutarSQL_devuelve_los_datos()
        {
            KNmInfsi cliente = Conectar("ana");
            object oSalida;
            string stError;
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out oSalida, out stError));
            Assert.Equal(new object[] { "SELECT 1" }, oSalida);
            Assert.Equal("", stError);
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            KNmInfsi cliente = Conectar("ana");
            cliente.Dispose();
            // Once the client is disposed, a call that would succeed above must fail as a
            // COMException.
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
        }

        #endregion
    }
}
