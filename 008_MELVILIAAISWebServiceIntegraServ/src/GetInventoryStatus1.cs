namespace MELVILIA.AIS.WebService.IntegraService {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public partial class GetInventoryStatus1 {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://archive-integration.example/projets/archive", Order = 0)]
        public getInventoryStatusRequest getInventoryStatusRequest;

        public GetInventoryStatus1() {
        }

        public GetInventoryStatus1(getInventoryStatusRequest getInventoryStatusRequest) {
            this.getInventoryStatusRequest = getInventoryStatusRequest;
        }
    }
}
