/*
 * Fetches video-visit details for one appointment by forwarding patient IEN, clinic IEN and
 * appointment date-time from the request to the gateway, then wraps the result in a success
 * response.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.VideoVisit.Requests;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaVideoVisitInfoServices.Services
{
    public class GetVistaVideoVisitInfo : BaseService
    {
        private readonly object _gateway;

        public GetVistaVideoVisitInfo(object gateway)
        {
            this._gateway = gateway;
            this._requestDataType = typeof(GetVistaVideoVisitInfoRequestData);
            this.AuthorizedRoles = new List<string> { };
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            // The explicit cast throws InvalidCastException if RequestObject is another type; a
            // null RequestObject casts to null and then fails on the first property read below.
            var requestData = (GetVistaVideoVisitInfoRequestData)request.RequestObject;
            var gateway = (IVistaVideoVisitInfoGateway)this._gateway;
            return new ServiceSuccessResponse(this.GetType().Name, gateway.GetVistaVideoVisitInfo(requestData.PatientIen, requestData.ClinicIen, requestData.AppointmentDateTime));
        }
    }
}
