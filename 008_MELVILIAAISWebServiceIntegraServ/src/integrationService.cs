namespace MELVILIA.AIS.WebService.IntegraService {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://archive-integration.example/projets/archive", ConfigurationName = "IntegraService.integrationService")]
    public interface integrationService {

        [System.ServiceModel.OperationContractAttribute(Action = "http://archive-integration.example/projets/archive/integrationService/InvTransferCompleted", ReplyAction = "http://archive-integration.example/projets/archive/integrationService/InvTransferCompletedResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractPackageResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractRequestBody))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractPackageRequest))]
        InvTransferCompletedResponse InvTransferCompleted(InvTransferCompleted request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://archive-integration.example/projets/archive/integrationService/InvTransferCompleted", ReplyAction = "http://archive-integration.example/projets/archive/integrationService/InvTransferCompletedResponse")]
        System.Threading.Tasks.Task<InvTransferCompletedResponse> InvTransferCompletedAsync(InvTransferCompleted request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://archive-integration.example/projets/archive/integrationService/SaveInnerInventory", ReplyAction = "http://archive-integration.example/projets/archive/integrationService/SaveInnerInventoryResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractPackageResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractRequestBody))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractPackageRequest))]
        SaveInnerInventoryResponse SaveInnerInventory(SaveInnerInventory request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://archive-integration.example/projets/archive/integrationService/SaveInnerInventory", ReplyAction = "http://archive-integration.example/projets/archive/integrationService/SaveInnerInventoryResponse")]
        System.Threading.Tasks.Task<SaveInnerInventoryResponse> SaveInnerInventoryAsync(SaveInnerInventory request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://archive-integration.example/projets/archive/integrationService/RegistrationOrganization", ReplyAction = "http://archive-integration.example/projets/archive/integrationService/RegistrationOrganizationResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractPackageResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractRequestBody))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractPackageRequest))]
        RegistrationOrganizationResponse RegistrationOrganization(RegistrationOrganization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://archive-integration.example/projets/archive/integrationService/RegistrationOrganization", ReplyAction = "http://archive-integration.example/projets/archive/integrationService/RegistrationOrganizationResponse")]
        System.Threading.Tasks.Task<RegistrationOrganizationResponse> RegistrationOrganizationAsync(RegistrationOrganization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://archive-integration.example/projets/archive/integrationService/SavePackageEO", ReplyAction = "http://archive-integration.example/projets/archive/integrationService/SavePackageEOResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractPackageResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractRequestBody))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractPackageRequest))]
        SavePackageEOResponse SavePackageEO(SavePackageEO request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://archive-integration.example/projets/archive/integrationService/SavePackageEO", ReplyAction = "http://archive-integration.example/projets/archive/integrationService/SavePackageEOResponse")]
        System.Threading.Tasks.Task<SavePackageEOResponse> SavePackageEOAsync(SavePackageEO request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://archive-integration.example/projets/archive/integrationService/GetInventoryStatus", ReplyAction = "http://archive-integration.example/projets/archive/integrationService/GetInventoryStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractPackageResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractRequestBody))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractPackageRequest))]
        GetInventoryStatusResponse1 GetInventoryStatus(GetInventoryStatus1 request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://archive-integration.example/projets/archive/integrationService/GetInventoryStatus", ReplyAction = "http://archive-integration.example/projets/archive/integrationService/GetInventoryStatusResponse")]
        System.Threading.Tasks.Task<GetInventoryStatusResponse1> GetInventoryStatusAsync(GetInventoryStatus1 request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://archive-integration.example/projets/archive/integrationService/SaveAcceptanceInventory", ReplyAction = "http://archive-integration.example/projets/archive/integrationService/SaveAcceptanceInventoryResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractPackageResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractRequestBody))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(abstractPackageRequest))]
        SaveAcceptanceInventoryResponse SaveAcceptanceInventory(SaveAcceptanceInventory request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://archive-integration.example/projets/archive/integrationService/SaveAcceptanceInventory", ReplyAction = "http://archive-integration.example/projets/archive/integrationService/SaveAcceptanceInventoryResponse")]
        System.Threading.Tasks.Task<SaveAcceptanceInventoryResponse> SaveAcceptanceInventoryAsync(SaveAcceptanceInventory request);
    }
}
