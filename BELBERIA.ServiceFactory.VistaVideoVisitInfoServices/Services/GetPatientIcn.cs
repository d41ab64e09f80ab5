/*
 * Resolves a patient's ICN by passing the request's PatientIen to the video-visit gateway and
 * returning whatever it yields inside a success response labeled with this class name.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.VideoVisit.Requests;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaVideoVisitInfoServices.Services
{
    public class GetPatientIcn : BaseService
    {
        private readonly object _gateway;

        public GetPatientIcn(object gateway)
        {
            this._gateway = gateway;
            this._requestDataType = typeof(GetPatientIcnRequestData);
            this.AuthorizedRoles = new List<string> { };
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var requestData = (GetPatientIcnRequestData)request.RequestObject;
            // The gateway is held as object and cast only here, so a gateway that does not
            // implement IVistaVideoVisitInfoGateway fails on each call with InvalidCastException,
            // not at construction.
            var gateway = (IVistaVideoVisitInfoGateway)this._gateway;
            return new ServiceSuccessResponse(this.GetType().Name, gateway.GetPatientIcn(requestData.PatientIen));
        }
    }
}
