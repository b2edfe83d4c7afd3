namespace KGeBscarBD.ServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKGeBscarWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKGeBscarWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKGeBscarWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/AS_GetRecords", ReplyAction="http://kactus/IKGeBscarWCF/AS_GetRecordsResponse")]
[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/AS_DataRequest", ReplyAction="http://kactus/IKGeBscarWCF/AS_DataRequestResponse")]
[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKGeBscarWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/AS_GetParams", ReplyAction="http://kactus/IKGeBscarWCF/AS_GetParamsResponse")]
[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/AS_RowRequest", ReplyAction="http://kactus/IKGeBscarWCF/AS_RowRequestResponse")]
[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/AS_Execute", ReplyAction="http://kactus/IKGeBscarWCF/AS_ExecuteResponse")]
[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/ProgramLogin", ReplyAction="http://kactus/IKGeBscarWCF/ProgramLoginResponse")]
[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/Generic", ReplyAction="http://kactus/IKGeBscarWCF/GenericResponse")]
[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKGeBscarWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/ActualizarSalidas", ReplyAction="http://kactus/IKGeBscarWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKGeBscarWCF/BuscarPathProgramaArregloResponse")]
[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/GenerarRMT", ReplyAction="http://kactus/IKGeBscarWCF/GenerarRMTResponse")]
[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/AsignaEmpresa", ReplyAction="http://kactus/IKGeBscarWCF/AsignaEmpresaResponse")]
[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGeBscarWCF/EjecutarSQL", ReplyAction="http://kactus/IKGeBscarWCF/EjecutarSQLResponse")]
[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
