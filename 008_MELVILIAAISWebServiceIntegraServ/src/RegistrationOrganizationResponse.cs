namespace MELVILIA.AIS.WebService.IntegraService {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public partial class RegistrationOrganizationResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://archive-integration.example/projets/archive", Order = 0)]
        public packageRegSystemResponse packageRegSystemResponse;

        public RegistrationOrganizationResponse() {
        }

        public RegistrationOrganizationResponse(packageRegSystemResponse packageRegSystemResponse) {
            this.packageRegSystemResponse = packageRegSystemResponse;
        }
    }
}
