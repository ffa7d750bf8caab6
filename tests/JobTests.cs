/*
 * Runs KNmPliqc client calls against an in-process PayrollServer on a free loopback port. Each
 * test checks both what the call returns and what the server-side PayrollService recorded. xUnit
 * builds a new instance for each test, so the field initializers start a fresh server, the
 * constructor points the client at it, and Dispose stops it. Most tests call Login first, because
 * the server rejects every other operation until a user is set. Login returns the server's session
 * object so a test can read its state.
 */
using System;
using System.Runtime.InteropServices;
using KNmPliqcBD;
using PayrollServer;
using Xunit;
namespace KNmPliqcBD.Tests
{
	public class JobTests : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system pick a free port, which is read back through Port. The field is
		/// not readonly because one test replaces it with a new server on the same port.
		/// </summary>
		private PayrollServer.PayrollServer server = new PayrollServer.PayrollServer(0);
		private readonly KNmPliqc appServer = new KNmPliqc();

		public JobTests()
		{
			this.appServer.Set_Appserver("127.0.0.1:" + this.server.Port, "KNmPliqcWCF");
		}

		/// <summary>
		/// Sessions[0] is the first connection the server accepted. It is the logged-in session
		/// only while every earlier call in the test used that same connection.
		/// </summary>
		private PayrollService Login()
		{
			object dataOut;
			string txtError;
			Assert.Equal(0, this.appServer.ProgramLogin(new object[] { "nomina", "clave" }, out dataOut, out txtError));
			// The stub echoes pDataIN as pDataOUT, so the reply must equal the sent array, and its
			// first element becomes User.
			Assert.Equal(new object[] { "nomina", "clave" }, dataOut);
			return this.server.Sessions[0];
		}

		[Fact]
		public void ProgramLoginSinServidorDevuelveCeroYElTextoDelError()
		{
			this.server.Dispose();
			object dataOut;
			string txtError;
			// The server is already stopped, so the connection fails. The test expects a return of
			// 0, a dataOut of 0 and the server address inside the error text, instead of an
			// exception.
			Assert.Equal(0, this.appServer.ProgramLogin(new object[] { "nomina" }, out dataOut, out txtError));
			Assert.Equal(0, dataOut);
			Assert.Contains("127.0.0.1:" + this.server.Port, txtError);
		}

		[Fact]
		public void ProgramLoginAbreLaSesionORechazaSinUsuario()
		{
			object dataOut;
			string txtError;
			Assert.Equal(1, this.appServer.ProgramLogin(new object[] { "" }, out dataOut, out txtError));
			Assert.Equal("Usuario no indicado", txtError);
			Assert.Equal("nomina", this.Login().User);
		}

		[Fact]
		public void GenericEnviaDBNullComoCadenaVacia()
		{
			this.Login();
			object dataOut;
			// Generic returns the array's length. A result of 1 with one empty string therefore
			// shows that DBNull.Value reached the server as a one-element array holding an empty
			// string.
			Assert.Equal(1, this.appServer.Generic(DBNull.Value, out dataOut));
			Assert.Equal(new object[] { "" }, dataOut);
		}

		[Fact]
		public void BuscarFechaServidorDevuelveElRelojDelServidor()
		{
			this.Login();
			// The stub reads DateTime.Now on this same machine, so a minute on either side leaves
			// room for the round trip.
			Assert.InRange(this.appServer.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
		}

		[Fact]
		public void ActualizarSalidasYAsignaEmpresaLleganAlServidor()
		{
			PayrollService session = this.Login();
			this.appServer.ActualizarSalidas("KNmPliqc");
			this.appServer.AsignaEmpresa(new object[] { 420 });
			// Both calls return nothing, so their effect is checked on the session: Exits must
			// hold the program code and Company the sent array.
			Assert.Equal(new[] { "KNmPliqc" }, session.Exits);
			Assert.Equal(new object[] { 420 }, session.Company);
		}

		[Fact]
		public void BuscarPathProgramaArregloDevuelveUnaRutaPorPrograma()
		{
			this.Login();
			object dataOut;
			this.appServer.BuscarPathProgramaArreglo(new object[] { "NmLiqui", "NmPagos" }, "", "A", "nomina", out dataOut);
			Assert.Equal(new object[] { "NmLiqui.exe", "NmPagos.exe" }, dataOut);
		}

		[Fact]
		public void GenerarRMTYEjecutarSQLDevuelvenLaRespuestaDelServidor()
		{
			this.Login();
			// The stub answers both calls with the element count: two items give 2, and the single
			// query gives 1.
			Assert.Equal(2, this.appServer.GenerarRMT(new object[] { 2026, 12 }));
			object dataOut;
			string error;
			Assert.Equal(1, this.appServer.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
			Assert.Equal(new object[] { "SELECT 1" }, dataOut);
			Assert.Equal("", error);
		}

		[Fact]
		public void AS_ApplyUpdatesGuardaLasFilasQueDevuelveAS_GetRecords()
		{
			this.Login();
			object ownerData = null;
			int errorCount;
			// The stub returns null here, so the test expects the client to hand that null back as
			// DBNull.Value. With only one provider stored, the joined provider list is just its
			// name.
			Assert.Equal(DBNull.Value, this.appServer.AS_ApplyUpdates("dspEmpleados", new object[] { "Ana", "Luis" }, 0, out errorCount, ref ownerData));
			Assert.Equal("dspEmpleados", this.appServer.AS_GetProviderNames());
			object parameters = DBNull.Value;
			int recsOut;
			// A Count of 1 takes the first of the two stored rows, so only Ana comes back, with
			// recsOut 1. The parameters sent as DBNull.Value are expected back as an empty string.
			Assert.Equal(new object[] { "Ana" }, this.appServer.AS_GetRecords("dspEmpleados", 1, out recsOut, 0, null, ref parameters, ref ownerData));
			Assert.Equal(1, recsOut);
			Assert.Equal("", parameters);
		}

		[Fact]
		public void LasDemasLlamadasMidasDevuelvenLoRecibido()
		{
			this.Login();
			object ownerData = "dueño";
			// Each stub method echoes an argument: the provider name, the data, and the row. The
			// data sent as DBNull arrives as a one-element array holding an empty string.
			// AS_Execute has an empty body, so both ref values must come back unchanged.
			Assert.Equal("dspEmpleados", this.appServer.AS_GetParams("dspEmpleados", ref ownerData));
			Assert.Equal(new object[] { "" }, this.appServer.AS_DataRequest("dspEmpleados", DBNull.Value));
			Assert.Equal(7, this.appServer.AS_RowRequest("dspEmpleados", 7, 1, ref ownerData));
			object parameters = new object[] { 1 };
			this.appServer.AS_Execute("dspEmpleados", "DELETE", ref parameters, ref ownerData);
			Assert.Equal(new object[] { 1 }, parameters);
			Assert.Equal("dueño", ownerData);
		}

		[Fact]
		public void UnFalloDelServidorLlegaComoCOMExceptionConSuRazon()
		{
			// No Login is done, so the server answers with a fault carrying its message. The
			// client is expected to raise that as a COMException with the same text.
			COMException ex = Assert.Throws<COMException>(() => this.appServer.BuscarFechaServidor());
			Assert.Equal("No hay una sesión iniciada en el servidor de aplicaciones", ex.Message);
		}

		[Fact]
		public void TrasPerderLaSesionReingresaYReintentaODaElAvisoDeInactividad()
		{
			this.Login();
			this.server.Dispose();
			// The new server takes its port from the old instance, which is read before the field
			// is overwritten. Its Sessions list starts empty and it has no user set.
			this.server = new PayrollServer.PayrollServer(this.server.Port);
			object dataOut;
			COMException ex = Assert.Throws<COMException>(() => this.appServer.Generic(new object[] { 1 }, out dataOut));
			// The first call is expected to fail with the inactivity message. The next call must
			// then succeed, and the new server's first session must hold User nomina, which shows
			// the login reached the new server.
			Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", ex.Message);
			string error;
			Assert.Equal(1, this.appServer.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
			Assert.Equal(new object[] { "SELECT 1" }, dataOut);
			Assert.Equal("nomina", this.server.Sessions[0].User);
		}

		[Fact]
		public void DisposeCierraLaSesionYAbortaUnCanalEnFalla()
		{
			this.Login();
			this.appServer.Dispose();
			// The server sets Ended only when the connection ends with the record it echoes back,
			// not when the socket drops. This checks that Dispose closed the session properly.
			Assert.True(this.server.Sessions[0].Ended);
			this.appServer.Set_Appserver("127.0.0.1:" + this.server.Port, "KNmPliqcWCF");
			this.server.Dispose();
			// Once the server is stopped the call must fail with COMException, and the second
			// Dispose must then finish on the failed channel without throwing.
			Assert.Throws<COMException>(() => this.appServer.BuscarFechaServidor());
			this.appServer.Dispose();
		}

		public void Dispose()
		{
			// Stops this test's server, including the replacement server made in the session-loss
			// test.
			this.server.Dispose();
		}
	}
}
