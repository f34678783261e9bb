namespace MELVILIA.AIS.WebService.IntegraService {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public partial class SaveInnerInventoryResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://archive-integration.example/projets/archive", Order = 0)]
        public innerInventoryResponse innerInventoryResponse;

        public SaveInnerInventoryResponse() {
        }

        public SaveInnerInventoryResponse(innerInventoryResponse innerInventoryResponse) {
            this.innerInventoryResponse = innerInventoryResponse;
        }
    }
}
