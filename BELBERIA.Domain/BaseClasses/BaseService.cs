using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.Domain.BaseClasses
{
    /// <summary>
    /// Template for services: Execute validates first and calls the subclass's execute only when no
    /// validation messages were collected.
    /// </summary>
    public abstract class BaseService : IService
    {
        /// <summary>
        /// Messages accumulate per instance and are never cleared, so a reused service instance
        /// keeps earlier failures and rejects later requests.
        /// </summary>
        protected List<string> _validationMessages = new List<string>();
        /// <summary>
        /// Subclasses must set this before Execute; a null value makes validation throw, and that
        /// exception is turned into an error response.
        /// </summary>
        protected Type _requestDataType = null;
        private List<string> authorizedRoles = new List<string>();

        public List<string> AuthorizedRoles
        {
            get { return authorizedRoles; }
            set { authorizedRoles = value; }
        }

        /// <summary>
        /// Service Wrapper:
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public IServiceResponse Execute(IServiceRequest request)
        {
            // Any exception from validation or execution becomes a ServiceErrorResponse, so
            // callers get a response object instead of an exception.
            try
            {
                //I don't want to call the query method unless the request is good.
                return isValidRequest(request) ?
                    execute(request) :
                    new ServiceErrorResponse(request.Name, _validationMessages);

            }
            catch (Exception ex)
            {
                // Only ex.Message is kept; the stack trace and inner exceptions are dropped.
                return new ServiceErrorResponse(request.Name, GetType().Name + " Service Execution Error:" + Environment.NewLine + ex.Message);
            }
        }

        //The override is where the implementation resides.
        protected abstract IServiceResponse execute(IServiceRequest request);

        /// <summary>
        /// Virtual method to validate the generic parameter and request type match.
        /// </summary>
        /// <returns></returns>
        protected virtual bool isValidRequest(IServiceRequest request)
        {
            // The request name must equal the concrete class name, ignoring case; for example
            // "getfooservice" matches GetFooService.
            if (request.Name.ToLower() != GetType().Name.ToLower())
                _validationMessages.Add(request.Name + " was requested but the " + GetType().Name + " service was returned.");

            // Runs even after a name mismatch, so every message is gathered in a single pass.
            validateRequestObject(request.RequestObject);

            // Valid only when no message has been recorded on this instance so far.
            return !_validationMessages.Any();
        }

        /// <summary>
        /// Virtual method to validate the actual request object. Since there is verification on passing anonymous objects,
        /// this method should always be overriden to verify an escaped request object.
        /// </summary>
        /// <param name="requestObject">The request object from the service request.</param>
        /// <returns></returns>
        protected virtual void validateRequestObject(object requestObject)
        {
            // A null request object is reported as a message and is not passed on to field
            // validation.
            if (requestObject == null)
                _validationMessages.Add("The " + GetType().Name + " service requires a valid " + _requestDataType.Name + " object to process.");
            else
            {
                //The escaped object
                var castedObj = Convert.ChangeType(requestObject, _requestDataType);
                // Convert.ChangeType throws InvalidCastException when the object is not already of
                // _requestDataType and is not IConvertible; that surfaces through the catch in
                // Execute.
                validateFields(castedObj);
            }
        }

        /// <summary>
        /// Virtual method to validate RequestObject's DataAnnotated properties.
        /// </summary>
        /// <param name="castedRequestObject"></param>
        protected virtual void validateFields(object castedRequestObject)
        {
            // The final true argument validates every property attribute, not just Required.
            var validationResults = new List<ValidationResult>();

            // Only attributes on the top-level object are checked; nested objects are not
            // validated recursively.
            if (!Validator.TryValidateObject(castedRequestObject, new ValidationContext(castedRequestObject), validationResults, true))
            {

                foreach (var validationResult in validationResults)
                    _validationMessages.Add(validationResult.ErrorMessage);
            }
        }
    }
}
