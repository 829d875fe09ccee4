using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            // The path and Transport security must match the endpoint the server opens.
            EndpointAddress address = new EndpointAddress("net.tcp://" + host + ":" + port + "/KNmRVaPeWCF");
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), address).CreateChannel();
        }
    }
}
