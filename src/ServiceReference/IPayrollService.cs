using System;
using System.ServiceModel;
using System.CodeDom.Compiler;
using System.ServiceModel.Description;
namespace PayrollClient.ServiceReference
{
	[ServiceContract(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKNmPliqcWCF", SessionMode = SessionMode.Required)]
	[GeneratedCode("System.ServiceModel", "4.0.0.0")]
	public interface IPayrollService
	{
		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKNmPliqcWCF/AS_ApplyUpdatesResponse")]
		[ServiceKnownType(typeof(object[]))]
		object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

		[ServiceKnownType(typeof(object[]))]
		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/AS_GetRecords", ReplyAction = "http://kactus/IKNmPliqcWCF/AS_GetRecordsResponse")]
		object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

		[ServiceKnownType(typeof(object[]))]
		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/AS_DataRequest", ReplyAction = "http://kactus/IKNmPliqcWCF/AS_DataRequestResponse")]
		object AS_DataRequest(string ProviderName, object[] Data);

		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKNmPliqcWCF/AS_GetProviderNamesResponse")]
		object AS_GetProviderNames();

		[ServiceKnownType(typeof(object[]))]
		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/AS_GetParams", ReplyAction = "http://kactus/IKNmPliqcWCF/AS_GetParamsResponse")]
		object AS_GetParams(string ProviderName, ref object OwnerData);

		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/AS_RowRequest", ReplyAction = "http://kactus/IKNmPliqcWCF/AS_RowRequestResponse")]
		[ServiceKnownType(typeof(object[]))]
		object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

		[ServiceKnownType(typeof(object[]))]
		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/AS_Execute", ReplyAction = "http://kactus/IKNmPliqcWCF/AS_ExecuteResponse")]
		void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

		[ServiceKnownType(typeof(object[]))]
		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/ProgramLogin", ReplyAction = "http://kactus/IKNmPliqcWCF/ProgramLoginResponse")]
		int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

		[ServiceKnownType(typeof(object[]))]
		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/Generic", ReplyAction = "http://kactus/IKNmPliqcWCF/GenericResponse")]
		int Generic(object[] pDataIN, out object[] pDataOUT);

		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKNmPliqcWCF/BuscarFechaServidorResponse")]
		DateTime BuscarFechaServidor();

		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKNmPliqcWCF/ActualizarSalidasResponse")]
		void ActualizarSalidas(string pStCodProg);

		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKNmPliqcWCF/BuscarPathProgramaArregloResponse"), ServiceKnownType(typeof(object[]))]
		void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/GenerarRMT", ReplyAction = "http://kactus/IKNmPliqcWCF/GenerarRMTResponse")]
		[ServiceKnownType(typeof(object[]))]
		int GenerarRMT(object[] pDataIN);

		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKNmPliqcWCF/AsignaEmpresaResponse")]
		[ServiceKnownType(typeof(object[]))]
		void AsignaEmpresa(object[] pDataIN);

		[OperationContract(Action = "http://kactus/IKNmPliqcWCF/EjecutarSQL", ReplyAction = "http://kactus/IKNmPliqcWCF/EjecutarSQLResponse"), ServiceKnownType(typeof(object[]))]
		int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
	}
}
