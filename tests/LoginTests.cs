using System.Net;
using System.Net.Sockets;
using KNmPliqcBD;
using Xunit;
namespace KNmPliqcBD.Tests
{
	public class LoginTests
	{
		[Fact]
		public void ProgramLoginSinServidorDevuelveCeroYElTextoDelError()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			KNmPliqc appServer = new KNmPliqc();
			appServer.Set_Appserver("127.0.0.1:" + port, "KNmPliqcWCF");
			object dataOut;
			string txtError;
			Assert.Equal(0, appServer.ProgramLogin(new object[] { "usuario" }, out dataOut, out txtError));
			Assert.Equal(0, dataOut);
			Assert.Contains("127.0.0.1:" + port, txtError);
		}
	}
}
