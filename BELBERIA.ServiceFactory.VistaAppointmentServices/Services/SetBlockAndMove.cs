/*
 * Blocks an appointment slot and moves the appointment to a new date through one gateway call.
 * execute reads the appointment, clinic and new date from the payload and returns the gateway's
 * result inside a success response named after this class.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.Appointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentServices.Services
{
    public class SetBlockAndMove : BaseService
    {
        private readonly object _gateway;

        public SetBlockAndMove(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(BlockAndMoveRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var data = (BlockAndMoveRequestData)request.RequestObject;
            var gateway = (IVistaAppointmentGateway)_gateway;

            // The named argument value: binds to ServiceSuccessResponse's parameter of that name.
            // Renaming that parameter breaks this call even though the positional form would still
            // compile.
            return new ServiceSuccessResponse(GetType().Name, 
                value: gateway.BlockAndMove(data.AppointmentId, data.ClinicId, data.NewAppointmentDate));
        }
    }
}
