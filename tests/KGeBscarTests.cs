namespace KGeBscarBD.Tests
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using AppServerStandIn;
    using Xunit;

    /// <summary>
    /// Each test goes the way a caller goes: KGeBscar, Set_Appserver("localhost", port), then the
    /// calls over net.tcp to the stand-in service hosted in this process.
    /// </summary>
    public class KGeBscarTests : IDisposable
    {
        private readonly string port;
        private readonly KGeBscar server = new KGeBscar();
        private ServiceHost host;
        private object owner;

        public KGeBscarTests()
        {
            // Port 0 makes the operating system pick a free port. The listener is stopped before
            // the service opens so the port is free for it to bind.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            this.port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            this.host = AppServer.Open(this.port);
            this.server.Set_Appserver("localhost", this.port);
        }

        public void Dispose()
        {
            this.server.Dispose();
            this.host.Close();
        }

        [Fact]
        public void ConnectsAndCloses()
        {
            this.server.BuscarFechaServidor();
            this.server.Dispose();
            // Once KGeBscar is disposed, calls on it are expected to fail as COMException.
            Assert.Throws<COMException>(() => this.server.BuscarFechaServidor());
        }

        [Fact]
        public void LogsIn()
        {
            object output;
            string error;
            Assert.Equal(0, this.server.ProgramLogin(new object[] { "ana" }, out output, out error));
            Assert.Equal(new object[] { "ana" }, output);
            Assert.Equal(1, this.server.ProgramLogin(new object[] { "" }, out output, out error));
            Assert.Equal("El usuario es obligatorio", error);
            // A plain string where an array is expected must surface as a COMException rather than
            // reach the service.
            Assert.Throws<COMException>(() => this.server.ProgramLogin("ana", out output, out error));
            this.host.Close();
            this.host = AppServer.Open(this.port);
            // The restarted host has a new service instance with no session for this channel, so
            // the same login that returned 0 above must now fail.
            Assert.NotEqual(0, this.server.ProgramLogin(new object[] { "ana" }, out output, out error));
        }

        [Fact]
        public void ForwardsProviderData()
        {
            byte[] packet = { 1, 2, 3 };
            int errors;
            Assert.Equal(DBNull.Value, this.server.AS_ApplyUpdates("clientes", packet, -1, out errors, ref this.owner));
            Assert.Equal(0, errors);
            // Contains rather than Equal, because other tests may already have stored their own
            // providers in the shared table.
            Assert.Contains("clientes", ((string)this.server.AS_GetProviderNames()).Split(','));
            object parameters = DBNull.Value;
            int records;
            Assert.Equal(packet, this.server.AS_GetRecords("clientes", -1, out records, 0, null, ref parameters, ref this.owner));
            Assert.Equal(1, records);
            Assert.Equal("", parameters);
            Assert.Equal("fila", this.server.AS_RowRequest("clientes", "fila", 1, ref this.owner));
            Assert.Equal("", this.server.AS_DataRequest("clientes", DBNull.Value));
        }

        [Fact]
        public void KeepsProviderCommand()
        {
            int errors;
            // A packet must exist first, because AS_Execute and AS_GetParams fault for a provider
            // that has none.
            this.server.AS_ApplyUpdates("pedidos", new byte[0], -1, out errors, ref this.owner);
            object parameters = null;
            this.server.AS_Execute("pedidos", "select * from pedidos", ref parameters, ref this.owner);
            Assert.Equal("select * from pedidos", this.server.AS_GetParams("pedidos", ref this.owner));
        }

        [Fact]
        public void ReadsServerDate()
        {
            Assert.InRange(this.server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void CallsGeneric()
        {
            object output;
            Assert.Equal(2, this.server.Generic(new object[] { "a", 7 }, out output));
            Assert.Equal(new object[] { "a", 7 }, output);
            Assert.Equal(1, this.server.Generic(DBNull.Value, out output));
            Assert.Equal(new object[] { "" }, output);
        }

        [Fact]
        public void CallsProgramOperations()
        {
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                this.server.ActualizarSalidas("NM001");
                this.server.AsignaEmpresa(new object[] { "EMP01" });
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("ActualizarSalidas: NM001", log.ToString());
            // Log receives pDataIN itself as its params array, so {"EMP01"} prints as EMP01 and
            // not as {EMP01}.
            Assert.Contains("AsignaEmpresa: EMP01", log.ToString());
            object paths;
            this.server.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "p=1", "A", "ana", out paths);
            // Each path is built as type/user/program?params, for example "A" + "/" + "ana" + "/"
            // + "NM001" + "?" + "p=1".
            Assert.Equal(new object[] { "A/ana/NM001?p=1", "A/ana/NM002?p=1" }, paths);
            Assert.Equal(2, this.server.GenerarRMT(new object[] { "x", "y" }));
        }

        [Fact]
        public void ExecutesSql()
        {
            object output;
            string error;
            Assert.Equal(0, this.server.EjecutarSQL(new object[] { "update t set a = ?", 5 }, out output, out error));
            Assert.Equal(new object[] { "update t set a = ?", 1 }, output);
            Assert.Equal(1, this.server.EjecutarSQL(new object[] { "" }, out output, out error));
            Assert.Equal("La sentencia SQL es obligatoria", error);
        }

        [Fact]
        public void TurnsFaultIntoComException()
        {
            object parameters = DBNull.Value;
            int records;
            COMException fault = Assert.Throws<COMException>(
                () => this.server.AS_GetRecords("vacio", -1, out records, 0, null, ref parameters, ref this.owner));
            Assert.Equal("El proveedor vacio no tiene datos", fault.Message);
        }

        [Fact]
        public void ReportsLostSession()
        {
            this.server.BuscarFechaServidor();
            this.host.Close();
            this.host = AppServer.Open(this.port);
            COMException lost = Assert.Throws<COMException>(() => this.server.BuscarFechaServidor());
            // Only the end of the message is fixed, so KGeBscar may put other text in front of the
            // inactivity notice.
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", lost.Message);
        }
    }
}
