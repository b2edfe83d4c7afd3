namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Opens the session channel of contract T to the application server listening on
    /// net.tcp://host:port/{name of T}.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string host, string port)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
            this.Channel = factory.CreateChannel();
        }

        /// <summary>
        /// The channel created by the constructor.
        /// </summary>
        public T Channel { get; private set; }
    }
}
