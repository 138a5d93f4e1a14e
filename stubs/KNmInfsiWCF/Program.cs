// Stand-in for the application server that serves the contract IKNmInfsiWCF: it hosts
// ServicioKNmInfsi on net.tcp so that the library's calls have a server to reach.
using System;
using System.ServiceModel;
using System.Threading;
using KNmInfsiBD.ServiceReference;

namespace KNmInfsiWCF
{
    public class Program
    {
        /// <summary>
        /// Opens the service on net.tcp://localhost:{pPuerto}/ with the binding that the library's
        /// ServiceWrapper uses.
        /// </summary>
        public static ServiceHost AbrirServidor(int pPuerto)
        {
            ServiceHost host = new ServiceHost(typeof(ServicioKNmInfsi));
            host.AddServiceEndpoint(typeof(IAppServiceContract), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + pPuerto + "/");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int iPuerto = args.Length > 0 ? int.Parse(args[0]) : 8000;
            AbrirServidor(iPuerto);
            Console.WriteLine("KNmInfsiWCF escuchando en net.tcp://localhost:" + iPuerto + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
