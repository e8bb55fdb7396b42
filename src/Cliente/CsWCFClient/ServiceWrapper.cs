using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        private T g_channel;

        public ServiceWrapper(string pStServidor, string pStPuerto)
        {
            // Drops the first letter of the contract name, so IKBiTracaWCF gives the path
            // /KBiTracaWCF that the server listens on.
            string nombre = typeof(T).Name.Substring(1);
            EndpointAddress direccion = new EndpointAddress("net.tcp://" + pStServidor + ":" + pStPuerto + "/" + nombre);
            g_channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), direccion).CreateChannel();
        }

        public T Channel
        {
            get { return g_channel; }
        }
    }
}
