/*
 * Asks the gateway to recall a patient, using no request fields, and wraps the result in a success
 * response named after the class.
 */
using System;
using System.Windows.Forms;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.Patient.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaPatientSelectionServices.Services
{
    public class RecallVistaPatient : BaseService
    {
        private readonly object _gateway;

        public RecallVistaPatient(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(RecallVistaPatientRequestData);
            AuthorizedRoles = new System.Collections.Generic.List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            // This cast sits outside the try, so a request holding another type throws to the
            // caller.
            var data = (RecallVistaPatientRequestData)request.RequestObject;

            try
            {
                var gateway = (IVistaPatientSelectionGateway)_gateway;
                return new ServiceSuccessResponse(GetType().Name, gateway.RecallVistaPatient());
            }
            catch (Exception exception)
            {
                // Errors are shown in a Windows message box rather than returned, and the caller
                // then gets null.
                MessageBox.Show(exception.Message, @"Recall Patient Error");
            }

            return null;
        }
    }
}
