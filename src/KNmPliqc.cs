/*
 * Lets COM clients call a remote payroll service: each method turns COM-style arguments (DBNull,
 * object variants) into the object arrays the contract expects and forwards the call over the
 * channel in com. Set_Appserver must run first, then ProgramLogin. The first creates the channel
 * and saves server and service, and the second saves the login payload. InicializaServer replays
 * both to rebuild a lost session. Errors come out as COMException; on a lost connection or timeout
 * some methods reconnect and retry once, others report the inactivity message, and ProgramLogin
 * returns 0.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;
using PayrollClient.ServiceReference;
namespace KNmPliqcBD
{
	[Guid("205018C5-493D-4655-B763-3C977AE3C665"), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), ProgId("KNmPliqcBD.KNmPliqc")]
	public class KNmPliqc : IKNmPliqc, Midas.IAppServer, IDisposable
	{
		/// <summary>
		/// Null until Set_Appserver runs, so an earlier call raises a NullReferenceException that
		/// the general catch turns into a COMException.
		/// </summary>
		private IPayrollService com = null;
		/// <summary>
		/// Login payload saved by ProgramLogin and replayed by InicializaServer, whose out-results
		/// land in g_data_out and g_Txterror.
		/// </summary>
		private object g_data_in = null;
		private object g_data_out = null;
		private string g_Txterror = null;
		/// <summary>
		/// Endpoint saved by Set_Appserver so InicializaServer can build a fresh channel.
		/// </summary>
		private string g_server = null;
		private string g_service = null;
		/// <summary>
		/// Spanish text saying the inactivity time was exceeded and asking the user to log in
		/// again; it is appended to the exception type name when a call fails without retrying.
		/// </summary>
		private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
		/// <summary>
		/// FaultException is caught before CommunicationException, from which it derives, so faults
		/// reported by the server surface as their message and are never retried.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			try
			{
				// A null reply becomes DBNull.Value so the COM caller receives a variant null.
				return this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				// Rebuilds the session and repeats the call once; because the retry sits in the
				// catch block, an exception it raises leaves the method unconverted.
				this.InicializaServer();
				return this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
			}
			catch (TimeoutException)
			{
				this.InicializaServer();
				return this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}
		/// <summary>
		/// A null CommandText becomes "", and a DBNull Params becomes "" and is then wrapped, so
		/// DBNull yields Params2 = { "" }; an object[] passes through as it is.
		/// </summary>
		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			if (CommandText == null)
			{
				CommandText = "";
			}
			if (Params is DBNull)
			{
				Params = "";
			}
			object[] Params2;
			if (Params is object[] && !(Params is DBNull))
			{
				Params2 = (object[])Params;
			}
			else
			{
				Params2 = new object[] { Params };
			}
			object result;
			try
			{
				result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
				// The caller's Params is reset to "", so values the service writes into Params2
				// are not returned through it.
				Params = "";
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				this.InicializaServer();
				result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
				Params = "";
			}
			catch (TimeoutException)
			{
				this.InicializaServer();
				result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
				Params = "";
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
			return result;
		}
		/// <summary>
		/// DBNull becomes { "" }; anything else must be an object[], and because the cast runs
		/// before the try, a wrong type escapes as InvalidCastException.
		/// </summary>
		public object AS_DataRequest(string ProviderName, object Data)
		{
			object[] Data2;
			if (!(Data is DBNull))
			{
				Data2 = (object[])Data;
			}
			else
			{
				Data2 = new object[] { "" };
			}
			try
			{
				return this.com.AS_DataRequest(ProviderName, Data2);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				this.InicializaServer();
				return this.com.AS_DataRequest(ProviderName, Data2);
			}
			catch (TimeoutException ex)
			{
				// Unlike AS_ApplyUpdates, a timeout here is not retried.
				throw new COMException(ex.GetType().FullName + this.Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}
		/// <summary>
		/// AS_GetParams and AS_RowRequest share this policy: reconnect and retry once on a lost
		/// connection, inactivity message on timeout.
		/// </summary>
		public object AS_GetProviderNames()
		{
			try
			{
				return this.com.AS_GetProviderNames();
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				this.InicializaServer();
				return this.com.AS_GetProviderNames();
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + this.Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}
		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			try
			{
				return this.com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				this.InicializaServer();
				return this.com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + this.Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			try
			{
				return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				this.InicializaServer();
				return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + this.Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}
		/// <summary>
		/// Never reconnects; a lost connection is reported straight away with its own message.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try
			{
				this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + this.Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}
		/// <summary>
		/// Returns the service's login status, where InicializaServer treats 1 as failure.
		/// Connection problems do not throw: the result is 0, p_data_out is a boxed 0 and
		/// p_txtError holds the error, so a 0 alone does not show the call reached the service.
		/// </summary>
		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
			try
			{
				// Saved before the cast, so InicializaServer replays this payload even if this
				// login then fails.
				this.g_data_in = p_data_in;
				object[] pDataIN = (object[])p_data_in;
				object[] array;
				int result = this.com.ProgramLogin(pDataIN, out array, out p_txtError);
				p_data_out = array;
				return result;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				p_data_out = 0;
				p_txtError = ex.Message;
				return 0;
			}
			catch (TimeoutException ex)
			{
				p_data_out = 0;
				p_txtError = ex.Message;
				return 0;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message);
			}
		}
		/// <summary>
		/// The cast runs before the try, as in AS_DataRequest. Lost connections and timeouts are
		/// not retried.
		/// </summary>
		public int Generic(object pDataIN, out object pDataOUT)
		{
			object[] pDataIN2;
			if (pDataIN is DBNull)
			{
				pDataIN2 = new object[] { "" };
			}
			else
			{
				pDataIN2 = (object[])pDataIN;
			}
			try
			{
				object[] array;
				int result = this.com.Generic(pDataIN2, out array);
				pDataOUT = array;
				return result;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + this.Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + this.Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}
		/// <summary>
		/// This method and the ones after it through AsignaEmpresa never reconnect, and they
		/// separate the type name from the text with two spaces.
		/// </summary>
		public DateTime BuscarFechaServidor()
		{
			try
			{
				return this.com.BuscarFechaServidor();
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + this.Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + this.Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}
		public void ActualizarSalidas(string pStCodProg)
		{
			try
			{
				this.com.ActualizarSalidas(pStCodProg);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + this.Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + this.Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}
		/// <summary>
		/// The cast is inside the try, so a non-array input ends up as a COMException.
		/// </summary>
		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
		{
			try
			{
				object[] array;
				this.com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out array);
				pDataOUT = array;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + this.Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + this.Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}
		public int GenerarRMT(object pDataIN)
		{
			try
			{
				return this.com.GenerarRMT((object[])pDataIN);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + this.Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + this.Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}
		public void AsignaEmpresa(object pDataIN)
		{
			try
			{
				this.com.AsignaEmpresa((object[])pDataIN);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + this.Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + this.Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}
		/// <summary>
		/// Retries once after reconnecting on a lost connection or timeout, as AS_ApplyUpdates
		/// does.
		/// </summary>
		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
		{
			int result;
			try
			{
				object[] pDataIN2 = (object[])pDataIN;
				object[] array;
				result = this.com.EjecutarSQL(pDataIN2, out array, out pStError);
				pDataOUT = array;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				this.InicializaServer();
				object[] pDataIN2 = (object[])pDataIN;
				object[] array;
				result = this.com.EjecutarSQL(pDataIN2, out array, out pStError);
				pDataOUT = array;
			}
			catch (TimeoutException)
			{
				this.InicializaServer();
				object[] pDataIN2 = (object[])pDataIN;
				object[] array;
				result = this.com.EjecutarSQL(pDataIN2, out array, out pStError);
				pDataOUT = array;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
			return result;
		}
		/// <summary>
		/// Leaves com null; Set_Appserver must follow before any service call.
		/// </summary>
		public KNmPliqc()
		{
		}
		/// <summary>
		/// Opens a new channel from g_server and g_service, then repeats ProgramLogin with
		/// g_data_in. A status of 1 throws with the login error. Any other status, including the 0
		/// returned on a connection failure, lets the caller go on to its retry.
		/// </summary>
		private void InicializaServer()
		{
			this.Set_Appserver(this.g_server, this.g_service);
			if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
			{
				throw new COMException(this.g_Txterror);
			}
		}
		/// <summary>
		/// Saves the endpoint for later reconnects and takes com from a new ServiceWrapper's
		/// Channel.
		/// </summary>
		public void Set_Appserver(string server, string service)
		{
			this.g_server = server;
			this.g_service = service;
			ServiceWrapper<IPayrollService> serviceWrapper = new ServiceWrapper<IPayrollService>(server, service);
			this.com = serviceWrapper.Channel;
		}
		/// <summary>
		/// Treats the channel as an IClientChannel. A faulted channel is aborted, since Close on a
		/// faulted WCF channel throws; any other state is closed.
		/// </summary>
		public void Dispose()
		{
			if (this.com != null)
			{
				if (((IClientChannel)this.com).State == CommunicationState.Faulted)
				{
					((IClientChannel)this.com).Abort();
				}
				else
				{
					((IClientChannel)this.com).Close();
				}
			}
		}
	}
}
