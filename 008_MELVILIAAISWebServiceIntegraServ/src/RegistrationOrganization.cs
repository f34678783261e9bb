namespace MELVILIA.AIS.WebService.IntegraService {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public partial class RegistrationOrganization {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://archive-integration.example/projets/archive", Order = 0)]
        public packageRegSystemRequest packageRegSystemRequest;

        public RegistrationOrganization() {
        }

        public RegistrationOrganization(packageRegSystemRequest packageRegSystemRequest) {
            this.packageRegSystemRequest = packageRegSystemRequest;
        }
    }
}
