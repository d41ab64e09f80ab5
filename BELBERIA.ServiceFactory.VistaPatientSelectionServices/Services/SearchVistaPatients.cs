/*
 * Searches patients through the gateway by search string, row limit and last subscript. Results
 * come back in a success response, or null after an error box.
 */
using System;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.Patient.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaPatientSelectionServices.Services
{
    using System.Windows.Forms;

    public class SearchVistaPatients : BaseService
    {
        private readonly object _gateway;

        public SearchVistaPatients(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(SearchVistaPatientsRequestData);
            AuthorizedRoles = new System.Collections.Generic.List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var data = (SearchVistaPatientsRequestData)request.RequestObject;

            // A null or empty search string returns null without calling the gateway.
            if (string.IsNullOrEmpty(data.SearchString))
            {
                return null;
            }
            try
            {
                // A ten-character string ending in P, such as 123456789P, is cut to 123456789
                // before the search. The shortened value is also written back into the request
                // object.
                if (data.SearchString.Length == 10 && data.SearchString.Substring(9, 1) == "P")
                {
                    data.SearchString = data.SearchString.Substring(0, 9);
                }
                var gateway = (IVistaPatientSelectionGateway)_gateway;
                return new ServiceSuccessResponse(GetType().Name, gateway.GetVistaPatients(data.SearchString, data.MaxRows, data.LastSub));
            }
            catch (Exception exception)
            {
                // A failure shows a message box and falls through to return null.
                MessageBox.Show(exception.Message, @"Get Patient(s) Error");
            }

            return null;
        }
    }
}
