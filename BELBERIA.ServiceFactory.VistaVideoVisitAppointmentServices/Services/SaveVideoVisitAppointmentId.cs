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
    public class SaveVideoVisitAppointmentId : BaseService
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
        public SaveVideoVisitAppointmentId(IVistaVideoVisitAppointmentGateway gateway)
        {
            _gateway = gateway;
            // Tells the base class which request data type this service expects; execute casts
            // RequestObject to it directly.
            _requestDataType = typeof(SaveVideoVisitAppointmentIdRequestData);
            this.AuthorizedRoles = new List<string>();
        }

        /// <summary>
        /// This method sends a request for data from VistA to the gateway.
        /// </summary>
        protected override IServiceResponse execute(IServiceRequest request)
        {
            // The cast throws if RequestObject is not a SaveVideoVisitAppointmentIdRequestData.
            SaveVideoVisitAppointmentIdRequestData contextData = (SaveVideoVisitAppointmentIdRequestData)request.RequestObject;

            // AppointmentDate is nullable; .Value throws when it has no value. Unlike get and
            // delete, save keys on ClinicIen and also sends the video-visit identifier.
            string dataTemp = _gateway.SaveVideoVisitAppointmentId(contextData.PatientIen, contextData.ClinicIen, contextData.AppointmentDate.Value, contextData.VideoVisitAppointmentId);

            // The gateway's reply is wrapped unchanged, under this class name.
            return new ServiceSuccessResponse(this.GetType().Name, dataTemp);
        }
    }
}
