namespace MELVILIA.AIS.WebService.IntegraService {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public partial class GetInventoryStatusResponse1 {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://archive-integration.example/projets/archive", Order = 0)]
        public getInventoryStatusResponse getInventoryStatusResponse;

        public GetInventoryStatusResponse1() {
        }

        public GetInventoryStatusResponse1(getInventoryStatusResponse getInventoryStatusResponse) {
            this.getInventoryStatusResponse = getInventoryStatusResponse;
        }
    }
}
