/*
 * Looks up video-visit providers matching the request's SearchString through the gateway and
 * returns the matches, as the gateway gives them, in a success response named after this class.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.VideoVisit.Requests;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaVideoVisitInfoServices.Services
{
    public class SearchVistaVideoVisitProviders : BaseService
    {
        private readonly object _gateway;

        public SearchVistaVideoVisitProviders(object gateway)
        {
            this._gateway = gateway;
            this._requestDataType = typeof(SearchVistaVideoVisitProvidersRequestData);
            this.AuthorizedRoles = new List<string> { };
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var requestData = (SearchVistaVideoVisitProvidersRequestData)request.RequestObject;
            var gateway = (IVistaVideoVisitInfoGateway)this._gateway;
            // GetType().Name yields "SearchVistaVideoVisitProviders" here, the same name
            // ServiceFactory looks up under the Services namespace, so the response label matches
            // the requested service name.
            return new ServiceSuccessResponse(this.GetType().Name, gateway.SearchVistaVideoVisitProviders(requestData.SearchString));
        }
    }
}
