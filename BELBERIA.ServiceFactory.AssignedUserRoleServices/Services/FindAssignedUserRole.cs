/*
 * Admin-only service that looks up the assignment for a username and role id through the gateway.
 * It returns the gateway's answer in a success response named after the class.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.AssignedUserRole;
using BELBERIA.Domain.Entities.AssignedUserRole.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using IAssignedUserRoleGateway = BELBERIA.Domain.Interfaces.GatewayInterfaces.IAssignedUserRoleGateway;

namespace BELBERIA.ServiceFactory.AssignedUserRoleServices.Services
{
    public class FindAssignedUserRole : BaseService
    {
        private readonly IAssignedUserRoleGateway _gateway;

        public FindAssignedUserRole(IAssignedUserRoleGateway gateway)
        {
            this._gateway = gateway;
            // Keep this in step with the cast in execute.
            _requestDataType = typeof(FindAssignedUserRoleRequestData);
            this.AuthorizedRoles = new List<string>() { "Admin" };
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var requestData = (FindAssignedUserRoleRequestData)request.RequestObject;
            // A missing UserRoleId throws InvalidOperationException here; otherwise the gateway's
            // result, whatever it is, becomes the response payload.
            AssignedUserRole assignedUserRole = _gateway.FindAssignedUserRole(requestData.Username, requestData.UserRoleId.Value);
            return new ServiceSuccessResponse(GetType().Name, assignedUserRole);
        }
    }
}
