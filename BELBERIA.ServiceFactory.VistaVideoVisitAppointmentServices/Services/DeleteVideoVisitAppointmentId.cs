using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.VideoVisit.Requests;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaVideoVisitAppointmentServices.Services
{
    /// <summary>
    /// This object retrieves the data from the gateway and delivers it to the
    /// parent controller.
    /// </summary>
    public class DeleteVideoVisitAppointmentId : BaseService
    {
        /// <summary>
        /// Gateway that is used for this object.
        /// </summary>
        private readonly IVistaVideoVisitAppointmentGateway _gateway;

        /// <summary>
        /// Constructor assigns this objects gateway
        /// </summary>
        /// <param name="gateway">IVistaVideoVisitAppointmentGateway delegates all the low level
        /// TCP/IP communication to the VistA system.  The result is a formatted string
        /// that can be passed to a parser.</param>
        public DeleteVideoVisitAppointmentId(IVistaVideoVisitAppointmentGateway gateway)
        {
            _gateway = gateway;
            // Tells the base class which request data type this service expects; execute casts
            // RequestObject to it directly.
            _requestDataType = typeof(DeleteVideoVisitAppointmentIdRequestData);
            // Starts with an empty list of authorized roles.
            this.AuthorizedRoles = new List<string>();
       }

        /// <summary>
        /// This method sends a request for data from VistA to the gateway.
        /// </summary>
        protected override IServiceResponse execute(IServiceRequest request)
        {
            // The cast throws if RequestObject is not a DeleteVideoVisitAppointmentIdRequestData.
            DeleteVideoVisitAppointmentIdRequestData contextData = (DeleteVideoVisitAppointmentIdRequestData)request.RequestObject;

            // AppointmentDate is nullable; .Value throws when it has no value, so a date must be
            // supplied. The gateway's reply string is returned unparsed.
            string dataTemp = _gateway.DeleteVideoVisitAppointmentId(contextData.PatientIen, contextData.ResourceId, contextData.AppointmentDate.Value);

            // The response is labelled with this class name, which is the same name the factory
            // resolves it by.
            return new ServiceSuccessResponse(this.GetType().Name, dataTemp);
        }
    }
}
