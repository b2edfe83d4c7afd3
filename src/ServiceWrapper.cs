namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Opens the session channel of contract T to the application server listening on
    /// net.tcp://valueA:valueB/{name of T}, where valueA is the host name and valueB the port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            this.Channel = factory.CreateChannel();
        }

        /// <summary>
        /// The channel created by the constructor.
        /// </summary>
        public T Channel { get; private set; }
    }
}
