namespace MELVILIA.AIS.WebService.IntegraService {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public partial class SaveInnerInventory {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://archive-integration.example/projets/archive", Order = 0)]
        public innerInventoryRequest innerInventoryRequest;

        public SaveInnerInventory() {
        }

        public SaveInnerInventory(innerInventoryRequest innerInventoryRequest) {
            this.innerInventoryRequest = innerInventoryRequest;
        }
    }
}
