/*
 * COM-visible contract that KNmPliqc implements. Clients pass arrays as plain object values and
 * get results back through return values and out parameters. Set_Appserver has to run before the
 * service calls.
 */
using System;
using System.Runtime.InteropServices;
namespace KNmPliqcBD
{
	[Guid("559CD07E-0383-4CC1-864A-D753D9EC7733"), ComVisible(true)]
	public interface IKNmPliqc
	{
		void Set_Appserver(string server, string service);

		int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

		int Generic(object pDataIN, out object pDataOUT);

		DateTime BuscarFechaServidor();

		void ActualizarSalidas(string pStCodProg);

		void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

		int GenerarRMT(object pDataIN);

		void AsignaEmpresa(object pDataIN);

		int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
	}
}
