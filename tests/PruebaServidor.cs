using System;
using System.IO;
using System.ServiceModel;
using KNmInfsiBD;
using Xunit;

// Every test opens the stand-in server on the same loopback port.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KNmInfsiBD.Tests
{
    /// <summary>
    /// Opens the stand-in server for each test and aborts it afterwards.
    /// </summary>
    public abstract class PruebaServidor : IDisposable
    {
        protected const int Puerto = 18700;
        protected ServiceHost g_host = KNmInfsiWCF.Program.AbrirServidor(Puerto);

        protected static KNmInfsi NuevoCliente()
        {
            KNmInfsi cliente = new KNmInfsi();
            cliente.Set_Appserver("localhost", Puerto.ToString());
            return cliente;
        }

        protected KNmInfsi Conectar(string pUsuario)
        {
            KNmInfsi cliente = NuevoCliente();
            object oLogin;
            string stError;
            Assert.Equal(0, cliente.ProgramLogin(new object[] { pUsuario }, out oLogin, out stError));
            return cliente;
        }

        /// <summary>
        /// Drops the server and opens a new one on the same port: old channels lose their session.
        /// </summary>
        protected void ReiniciarServidor()
        {
            g_host.Abort();
            g_host = KNmInfsiWCF.Program.AbrirServidor(Puerto);
        }

        /// <summary>
        /// What the in-process server writes on the console while pAccion runs.
        /// </summary>
        protected static string CapturarConsola(Action pAccion)
        {
            TextWriter original = Console.Out;
            StringWriter salida = new StringWriter();
            Console.SetOut(salida);
            try
            {
                pAccion();
            }
            finally
            {
                Console.SetOut(original);
            }
            return salida.ToString();
        }

        public void Dispose()
        {
            g_host.Abort();
        }
    }
}
