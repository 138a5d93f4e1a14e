namespace KNmInfsiBD.ServiceReference {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmInfsiWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IAppServiceContract {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmInfsiWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmInfsiWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmInfsiWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmInfsiWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/AS_GetParams", ReplyAction="http://kactus/IKNmInfsiWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmInfsiWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/AS_Execute", ReplyAction="http://kactus/IKNmInfsiWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/ProgramLogin", ReplyAction="http://kactus/IKNmInfsiWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/Generic", ReplyAction="http://kactus/IKNmInfsiWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmInfsiWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmInfsiWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmInfsiWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/GenerarRMT", ReplyAction="http://kactus/IKNmInfsiWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmInfsiWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInfsiWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmInfsiWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
