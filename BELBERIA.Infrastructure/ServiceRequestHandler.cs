/*
 * Runs a named service request. It finds the factory that knows the name, gets the service, checks
 * the requesting user against that service's roles, and only then executes it. On each request it
 * rebuilds the factory list by calling, through reflection, every public ServiceFactoryInjector
 * method that returns IServiceFactory. Error responses get the logging result added to their
 * messages. Any exception, including an unknown name, becomes a ServiceErrorResponse instead of
 * propagating.
 */
using System;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Exceptions;
using BELBERIA.Domain.Interfaces;
using BELBERIA.InversionOfControl;
using System.Collections.Generic;
using System.Reflection;

namespace BELBERIA.Infrastructure
{
    public class ServiceRequestHandler
    {
        public IServiceResponse ProcessRequest(IServiceRequest request)
        {
            try
            {
                var serviceFactory = findServiceFactory(request.Name);
                var service = serviceFactory.GetService(request.Name);
                var authorizer = new Authorizer();
                var authorized = authorizer.IsUserAuthorized(request.RequestingUsername, service.AuthorizedRoles);
                // Returning here means an unauthorized user never reaches Execute.
                if (!authorized) return new ServiceErrorResponse(request.Name, "The logged in user does not have adequate permission to perform this function.");
                var response = service.Execute(request);
                if (response.Status == ServiceRequestStatus.Error)
                {
                    var logErrorResult = ErrorHandler.TryLogError(response);
                    response.Messages.Add(logErrorResult);
                }

                return response;
            }
            catch(Exception ex)
            {
                // For example, "GetUser" failing with "boom" gives "Domain Service Request Handler
                // Error for GetUser ^Error: boom".
                var error = "Domain Service Request Handler Error for " + request.Name + " ^Error: " + ex.Message;
                var logErrorResult = ErrorHandler.TryLogError(error);
                if (logErrorResult == "Failed To Log Error") error += "^" + logErrorResult;
                return new ServiceErrorResponse(request.Name, error);
            }
        }

        /// <summary>
        /// The first factory that reports the name wins, so the name goes to whichever matching
        /// factory reflection lists first.
        /// </summary>
        private IServiceFactory findServiceFactory(string serviceName)
        {
            foreach (var serviceFactory in domainServiceFactories())
                if (serviceFactory.Contains(serviceName)) return serviceFactory;
            // ProcessRequest catches this and returns its text as an error response.
            throw new ServiceNotFoundException("The " + serviceName + " service was not found.");  
        }

        private List<IServiceFactory> domainServiceFactories()
        {
            var serviceFactoryInjector = new ServiceFactoryInjector();

            // GetMethods returns public instance and static methods, inherited ones included. Only
            // exact IServiceFactory return types pass the filter below.
            var methods = serviceFactoryInjector.GetType().GetMethods();

            var serviceFactories = new List<IServiceFactory>();
            foreach (var method in methods)
            {
                // Methods are invoked with no arguments, so a matching method that takes
                // parameters makes Invoke throw.
                if (method.ReturnType == typeof(IServiceFactory)) serviceFactories.Add((IServiceFactory) method.Invoke(serviceFactoryInjector, null));
            }
            return serviceFactories;
        }
    }
}
