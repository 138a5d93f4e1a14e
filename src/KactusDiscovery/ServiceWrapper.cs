using System.ServiceModel;

namespace KactusDiscovery
{
    //<summary>
    // CREA EL CANAL WCF HACIA EL SERVIDOR DE APLICACIONES
    // valueA ES EL NOMBRE DEL SERVIDOR Y valueB SU PUERTO TCP
    //</summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/"));
            Channel = factory.CreateChannel();
        }
    }
}
