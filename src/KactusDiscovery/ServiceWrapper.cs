using System.ServiceModel;

namespace KactusDiscovery
{
    //<summary>
    // CREA EL CANAL WCF HACIA EL PUERTO TCP DEL SERVIDOR DE APLICACIONES
    //</summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string pStServidor, string pStPuerto)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + pStServidor + ":" + pStPuerto + "/"));
            Channel = factory.CreateChannel();
        }
    }
}
