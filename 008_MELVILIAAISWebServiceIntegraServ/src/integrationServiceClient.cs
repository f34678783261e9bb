namespace MELVILIA.AIS.WebService.IntegraService {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class integrationServiceClient : System.ServiceModel.ClientBase<integrationService>, integrationService {

        public integrationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        InvTransferCompletedResponse integrationService.InvTransferCompleted(InvTransferCompleted request) {
            return base.Channel.InvTransferCompleted(request);
        }

        public inventoryTransferCompletedResponse InvTransferCompleted(inventoryTransferCompletedRequest inventoryTransferCompletedRequest) {
            return ((integrationService)(this)).InvTransferCompleted(new InvTransferCompleted(inventoryTransferCompletedRequest)).inventoryTransferCompletedResponse;
        }

        System.Threading.Tasks.Task<InvTransferCompletedResponse> integrationService.InvTransferCompletedAsync(InvTransferCompleted request) {
            return base.Channel.InvTransferCompletedAsync(request);
        }

        SaveInnerInventoryResponse integrationService.SaveInnerInventory(SaveInnerInventory request) {
            return base.Channel.SaveInnerInventory(request);
        }

        public innerInventoryResponse SaveInnerInventory(innerInventoryRequest innerInventoryRequest) {
            return ((integrationService)(this)).SaveInnerInventory(new SaveInnerInventory(innerInventoryRequest)).innerInventoryResponse;
        }

        System.Threading.Tasks.Task<SaveInnerInventoryResponse> integrationService.SaveInnerInventoryAsync(SaveInnerInventory request) {
            return base.Channel.SaveInnerInventoryAsync(request);
        }

        RegistrationOrganizationResponse integrationService.RegistrationOrganization(RegistrationOrganization request) {
            return base.Channel.RegistrationOrganization(request);
        }

        public packageRegSystemResponse RegistrationOrganization(packageRegSystemRequest packageRegSystemRequest) {
            return ((integrationService)(this)).RegistrationOrganization(new RegistrationOrganization(packageRegSystemRequest)).packageRegSystemResponse;
        }

        System.Threading.Tasks.Task<RegistrationOrganizationResponse> integrationService.RegistrationOrganizationAsync(RegistrationOrganization request) {
            return base.Channel.RegistrationOrganizationAsync(request);
        }

        SavePackageEOResponse integrationService.SavePackageEO(SavePackageEO request) {
            return base.Channel.SavePackageEO(request);
        }

        System.Threading.Tasks.Task<SavePackageEOResponse> integrationService.SavePackageEOAsync(SavePackageEO request) {
            return base.Channel.SavePackageEOAsync(request);
        }

        GetInventoryStatusResponse1 integrationService.GetInventoryStatus(GetInventoryStatus1 request) {
            return base.Channel.GetInventoryStatus(request);
        }

        public getInventoryStatusResponse GetInventoryStatus(getInventoryStatusRequest getInventoryStatusRequest) {
            return ((integrationService)(this)).GetInventoryStatus(new GetInventoryStatus1(getInventoryStatusRequest)).getInventoryStatusResponse;
        }

        System.Threading.Tasks.Task<GetInventoryStatusResponse1> integrationService.GetInventoryStatusAsync(GetInventoryStatus1 request) {
            return base.Channel.GetInventoryStatusAsync(request);
        }

        SaveAcceptanceInventoryResponse integrationService.SaveAcceptanceInventory(SaveAcceptanceInventory request) {
            return base.Channel.SaveAcceptanceInventory(request);
        }

        public saveInventoryResponse SaveAcceptanceInventory(saveInventoryRequest saveInventoryRequest) {
            return ((integrationService)(this)).SaveAcceptanceInventory(new SaveAcceptanceInventory(saveInventoryRequest)).saveInventoryResponse;
        }

        System.Threading.Tasks.Task<SaveAcceptanceInventoryResponse> integrationService.SaveAcceptanceInventoryAsync(SaveAcceptanceInventory request) {
            return base.Channel.SaveAcceptanceInventoryAsync(request);
        }
    }
}
