// Does the COM client's part: Example <server host:port> <service> [user]
using System;
using KNmPliqcBD;
namespace Example
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			using (KNmPliqc appServer = new KNmPliqc())
			{
				// args[0] is the host:port and args[1] the service name, so both are required; the
				// user in args[2] is optional and defaults to an empty string.
				appServer.Set_Appserver(args[0], args[1]);
				object dataOut;
				string txtError;
				// A failed connection can still return 0 with only the error text set, so the text
				// is checked as well as the return code.
				if (appServer.ProgramLogin(new object[] { args.Length > 2 ? args[2] : "" }, out dataOut, out txtError) != 0 || !string.IsNullOrEmpty(txtError))
				{
					Console.WriteLine("Ingreso rechazado: " + txtError);
					return;
				}
				Console.WriteLine("Fecha del servidor: " + appServer.BuscarFechaServidor());
				object ownerData = null;
				int errorCount;
				appServer.AS_ApplyUpdates("dspEmpleados", new object[] { "Ana", "Luis" }, 0, out errorCount, ref ownerData);
				Console.WriteLine("AS_ApplyUpdates: " + errorCount + " errores");
				object parameters = DBNull.Value;
				int recsOut;
				// A Count of -1 asks for every stored record of the provider.
				object[] records = (object[])appServer.AS_GetRecords("dspEmpleados", -1, out recsOut, 0, null, ref parameters, ref ownerData);
				Console.WriteLine("AS_GetRecords: " + recsOut + " filas: " + string.Join(", ", records));
			}
		}
	}
}
