/*
 * Answers a request by asking the video-visit gateway for the last searched provider and wrapping
 * the gateway's result in a success response named after this class.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.VideoVisit.Requests;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaVideoVisitInfoServices.Services
{
    public class GetLastSearchedVideoVisitProvider : BaseService
    {
        private readonly object _gateway;

        /// <summary>
        /// ServiceFactory.GetService builds this class by name through Activator.CreateInstance
        /// with the gateway as the only argument, so this single-object constructor signature must
        /// stay.
        /// </summary>
        public GetLastSearchedVideoVisitProvider(object gateway)
        {
            this._gateway = gateway;
            this._requestDataType = typeof(GetLastSearchedVideoVisitProviderRequestData);
            this.AuthorizedRoles = new List<string> { };
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var requestData = (GetLastSearchedVideoVisitProviderRequestData)request.RequestObject;
            var gateway = (IVistaVideoVisitInfoGateway)this._gateway;
            return new ServiceSuccessResponse(this.GetType().Name, gateway.GetLastSearchedVideoVisitProvider());
        }
    }
}
