// Stand-in for the Kactus payroll application server: listens on 127.0.0.1 at the port given as argument.
using System;
using System.Threading;
namespace PayrollServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			PayrollServer server = new PayrollServer(int.Parse(args[0]));
			Console.WriteLine("Servidor de aplicaciones escuchando en 127.0.0.1:" + server.Port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
