// Stand-in for the Kactus payroll application service: its answers are computed from each request.
using System;
using System.Collections.Generic;
using System.Linq;
using PayrollClient.ServiceReference;
namespace PayrollServer
{
	public class PayrollService : IPayrollService
	{
		private readonly Dictionary<string, List<object>> rows;
		public object User { get; private set; }
		public List<string> Exits { get; } = new List<string>();
		public object[] Company { get; private set; }
		public bool Ended { get; set; }

		public PayrollService(Dictionary<string, List<object>> rows)
		{
			this.rows = rows;
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			lock (this.rows)
			{
				if (!this.rows.ContainsKey(ProviderName))
				{
					this.rows[ProviderName] = new List<object>();
				}
				this.rows[ProviderName].AddRange(Delta as object[] ?? new[] { Delta });
			}
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			lock (this.rows)
			{
				List<object> found = this.rows.ContainsKey(ProviderName) ? this.rows[ProviderName] : new List<object>();
				object[] records = found.Take(Count < 0 ? found.Count : Count).ToArray();
				RecsOut = records.Length;
				return records;
			}
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			return Data;
		}

		public object AS_GetProviderNames()
		{
			lock (this.rows)
			{
				return string.Join(",", this.rows.Keys);
			}
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			return ProviderName;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			return Row;
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			pDataOUT = pDataIN;
			if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
			{
				pStError = "Usuario no indicado";
				return 1;
			}
			this.User = pDataIN[0];
			pStError = "";
			return 0;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			pDataOUT = pDataIN;
			return pDataIN.Length;
		}

		public DateTime BuscarFechaServidor()
		{
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			this.Exits.Add(pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			pDataOUT = pArrPrograma.Select(code => (object)(code + ".exe")).ToArray();
		}

		public int GenerarRMT(object[] pDataIN)
		{
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			this.Company = pDataIN;
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			pDataOUT = pDataIN;
			pStError = "";
			return pDataIN.Length;
		}
	}
}
