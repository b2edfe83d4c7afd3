/*
 * Runs a MIDAS client's calls through KGeBscar against the application server at host args[0] and
 * port args[1], then logs in as args[2]. A nonzero login status becomes the exit code. Otherwise
 * it sends the UTF-8 bytes of args[4] as the update for provider args[3], lists the providers and
 * reads that provider's records back. Each step is printed.
 */
namespace KGeBscarBD.Example
{
    using System;
    using System.Text;

    /// <summary>
    /// Does the MIDAS client's part: arguments host, port, user, provider and a text.
    /// </summary>
    public static class Example
    {
        public static int Main(string[] args)
        {
            // As CreateObject("KGeBscarBD.KGeBscar") would; there is no COM here.
            KGeBscar server = new KGeBscar();
            try
            {
                server.Set_Appserver(args[0], args[1]);
                object output;
                string error;
                // The user goes in as a one-element array, and the output is later cast to
                // object[] for printing.
                int status = server.ProgramLogin(new object[] { args[2] }, out output, out error);
                Console.WriteLine("ProgramLogin: " + status + " {" + string.Join(", ", (object[])output) + "} " + error);
                if (status != 0)
                {
                    return status;
                }
                Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
                object owner = null;
                int errors;
                server.AS_ApplyUpdates(args[3], Encoding.UTF8.GetBytes(args[4]), -1, out errors, ref owner);
                Console.WriteLine("AS_GetProviderNames: " + server.AS_GetProviderNames());
                object parameters = DBNull.Value;
                int records;
                // The packet is decoded as UTF-8, so it prints as text only when the provider
                // holds UTF-8 bytes, such as those sent above.
                byte[] packet = (byte[])server.AS_GetRecords(args[3], -1, out records, 0, null, ref parameters, ref owner);
                Console.WriteLine("AS_GetRecords: " + Encoding.UTF8.GetString(packet));
                return 0;
            }
            finally
            {
                // This also runs on the early return after a failed login, and when a call throws.
                server.Dispose();
            }
        }
    }
}
