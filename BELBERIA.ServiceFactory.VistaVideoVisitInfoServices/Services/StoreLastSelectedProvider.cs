/*
 * Records a chosen provider by passing the request's Identifier and Ien to the gateway's
 * StoreLastSelectedProvider and returning the gateway's result in a success response.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.VideoVisit.Requests;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaVideoVisitInfoServices.Services
{
    public class StoreLastSelectedProvider : BaseService
    {
        private readonly object _gateway;

        public StoreLastSelectedProvider(object gateway)
        {
            this._gateway = gateway;
            // The request data type is recorded on the BaseService base class in the constructor,
            // and execute casts RequestObject to this same type, so the two must stay in step.
            this._requestDataType = typeof(StoreLastSelectedProviderRequestData);
            this.AuthorizedRoles = new List<string> { };
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var requestData = (StoreLastSelectedProviderRequestData)request.RequestObject;
            var gateway = (IVistaVideoVisitInfoGateway)this._gateway;
            return new ServiceSuccessResponse(this.GetType().Name, gateway.StoreLastSelectedProvider(requestData.Identifier, requestData.Ien));
        }
    }
}
