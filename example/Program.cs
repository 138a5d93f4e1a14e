// Plays the MIDAS client's part against a running application server (or its stand-in):
// Example [host] [port] [user]
using System;
using KNmInfsiBD;

namespace Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // Arguments are positional, so giving a user means giving the host and port too; with
            // no arguments the client targets localhost:8000, the port the KNmInfsiWCF server
            // opens by default.
            string iHost = args.Length > 0 ? args[0] : "localhost";
            string iPuerto = args.Length > 1 ? args[1] : "8000";
            string iUsuario = args.Length > 2 ? args[2] : "ADMIN";

            KNmInfsi cliente = new KNmInfsi();
            // Set_Appserver must come before ProgramLogin, because ServicioKNmInfsi refuses every
            // call but ProgramLogin on a session with no user.
            cliente.Set_Appserver(iHost, iPuerto);

            object oLogin;
            string stError;
            int iRetorno = cliente.ProgramLogin(new object[] { iUsuario }, out oLogin, out stError);
            // A nonzero result means the login was refused; for an empty user the server answers 1
            // with "Usuario no informado".
            if (iRetorno != 0)
            {
                Console.WriteLine("ProgramLogin: " + iRetorno + " " + stError);
                return;
            }
            Console.WriteLine("ProgramLogin: " + string.Join(" | ", (object[])oLogin));

            Midas.IAppServer appServer = cliente;
            object owner = null;
            int iErrores;
            // The four bytes are stored under "dspEmpleados", so the GetRecords below reads the
            // same bytes back and prints 01-02-03-04.
            appServer.AS_ApplyUpdates("dspEmpleados", new byte[] { 1, 2, 3, 4 }, -1, out iErrores, ref owner);
            int iRegistros;
            object oParams = DBNull.Value;
            byte[] paquete = (byte[])appServer.AS_GetRecords("dspEmpleados", -1, out iRegistros, 0, null, ref oParams, ref owner);
            Console.WriteLine("AS_GetRecords: " + BitConverter.ToString(paquete));

            Console.WriteLine("BuscarFechaServidor: " + cliente.BuscarFechaServidor());

            object oSalida;
            cliente.EjecutarSQL(new object[] { "SELECT 1" }, out oSalida, out stError);
            Console.WriteLine("EjecutarSQL: " + string.Join(" | ", (object[])oSalida));

            // After Dispose, the tests expect any further call on this client to throw a
            // COMException.
            cliente.Dispose();
        }
    }
}
