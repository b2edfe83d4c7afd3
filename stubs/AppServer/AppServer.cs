// Stand-in for the application server, which can't be had here. It hosts the contract
// IKGeBscarWCF on net.tcp on this machine and answers from what it is sent. It runs no SQL and
// has no database behind it: provider packets and commands are kept in memory only.
namespace AppServerStandIn
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using KGeBscarBD.ServiceReference;

    /// <summary>
    /// The stand-in service, one instance per session. Provider data is shared by all sessions.
    /// Mono hands a fault's text on to the client only with IncludeExceptionDetailInFaults.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKGeBscarWCF
    {
        /// <summary>
        /// The data packet each provider holds, and the command AS_Execute kept for it.
        /// </summary>
        private static readonly Dictionary<string, object> Packets = new Dictionary<string, object>();
        private static readonly Dictionary<string, string> Commands = new Dictionary<string, string>();
        /// <summary>
        /// The program codes received by ActualizarSalidas.
        /// </summary>
        private static readonly List<string> Salidas = new List<string>();
        private string user;
        private object company;

        /// <summary>
        /// Opens the service on net.tcp://localhost:{port}/IKGeBscarWCF, the address ServiceWrapper uses.
        /// </summary>
        public static ServiceHost Open(string port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IKGeBscarWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/" + typeof(IKGeBscarWCF).Name);
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            using (ServiceHost host = Open(args[0]))
            {
                Console.WriteLine("Servidor de aplicaciones en el puerto " + args[0] + "; Enter para terminar");
                Console.ReadLine();
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            this.Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            lock (Packets)
            {
                Packets[ProviderName] = Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            this.Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            RecsOut = 1;
            return Packet(ProviderName);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            this.Log("AS_DataRequest", ProviderName, Data);
            Packet(ProviderName);
            return Data[0];
        }

        public object AS_GetProviderNames()
        {
            this.Log("AS_GetProviderNames");
            lock (Packets)
            {
                return string.Join(",", Packets.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            this.Log("AS_GetParams", ProviderName);
            Packet(ProviderName);
            lock (Packets)
            {
                string command;
                Commands.TryGetValue(ProviderName, out command);
                return command;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            this.Log("AS_RowRequest", ProviderName, Row, RequestType);
            Packet(ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            this.Log("AS_Execute", ProviderName, CommandText, Params);
            Packet(ProviderName);
            lock (Packets)
            {
                Commands[ProviderName] = CommandText;
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.Log("ProgramLogin", pDataIN);
            string name = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (name.Length == 0)
            {
                pDataOUT = new object[0];
                pStError = "El usuario es obligatorio";
                return 1;
            }
            this.user = name;
            pDataOUT = new object[] { name };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.Log("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            this.Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.Log("ActualizarSalidas", pStCodProg);
            lock (Salidas)
            {
                Salidas.Add(pStCodProg);
            }
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(programa => (object)(pStTipUsua + "/" + pStCodUsua + "/" + programa + "?" + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.Log("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.Log("AsignaEmpresa", pDataIN);
            this.company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.Log("EjecutarSQL", pDataIN);
            string statement = Convert.ToString(pDataIN[0]);
            if (statement.Length == 0)
            {
                pDataOUT = new object[0];
                pStError = "La sentencia SQL es obligatoria";
                return 1;
            }
            pDataOUT = new object[] { statement, pDataIN.Length - 1 };
            pStError = "";
            return 0;
        }

        /// <summary>
        /// The packet the provider holds; a provider with none is a fault that names it.
        /// </summary>
        private static object Packet(string provider)
        {
            lock (Packets)
            {
                object packet;
                if (!Packets.TryGetValue(provider, out packet))
                {
                    throw new FaultException("El proveedor " + provider + " no tiene datos");
                }
                return packet;
            }
        }

        /// <summary>
        /// Prints one line: the session's user and company, the operation and what it was sent.
        /// </summary>
        private void Log(string operation, params object[] values)
        {
            Console.WriteLine("[" + this.user + "@" + Text(this.company) + "] " + operation + ": "
                + string.Join(", ", values.Select(Text)));
        }

        private static string Text(object value)
        {
            object[] items = value as object[];
            if (items != null)
            {
                return "{" + string.Join(", ", items.Select(Text)) + "}";
            }
            byte[] bytes = value as byte[];
            return bytes != null ? bytes.Length + " bytes" : Convert.ToString(value);
        }
    }
}
