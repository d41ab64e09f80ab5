/*
 * Builds one service factory per functional area, each wired to its gateway. Each method calls the
 * matching GatewayInjector method and passes the result to that area's ServiceFactory constructor,
 * returning it as the shared IServiceFactory interface. Both steps use `new`, so every call yields
 * a separate factory holding its own gateway; nothing is cached and no call order is required.
 */
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.InversionOfControl
{
	/// <summary>
	/// The class is not declared static, but all its members are static, so it is used through the
	/// type name rather than an instance.
	/// </summary>
	public class ServiceFactoryInjector
	{
		public static IServiceFactory AssignedUserRoleServicesServiceFactory()
		{
			// Every area's factory class is named ServiceFactory, so each one is written with its
			// full namespace; importing those namespaces with using directives would make the name
			// ambiguous.
			return new BELBERIA.ServiceFactory.AssignedUserRoleServices.ServiceFactory( GatewayInjector.AssignedUserRoleGateway() );
		}

		public static IServiceFactory JsonWebTokenServicesServiceFactory()
		{
			return new BELBERIA.ServiceFactory.JsonWebTokenServices.ServiceFactory( GatewayInjector.JsonWebTokenGateway() );
		}

		public static IServiceFactory SSOiServicesServiceFactory()
		{
			return new BELBERIA.ServiceFactory.SSOiServices.ServiceFactory( GatewayInjector.SSOiGateway() );
		}

		public static IServiceFactory UserRoleServicesServiceFactory()
		{
			return new BELBERIA.ServiceFactory.UserRoleServices.ServiceFactory( GatewayInjector.UserRoleGateway() );
		}

		public static IServiceFactory VideoVisitsServicesServiceFactory()
		{
			return new BELBERIA.ServiceFactory.VideoVisitsServices.ServiceFactory( GatewayInjector.VideoVisitsGateway() );
		}

		public static IServiceFactory VistaAppointmentRequestServicesServiceFactory()
		{
			return new BELBERIA.ServiceFactory.VistaAppointmentRequestServices.ServiceFactory( GatewayInjector.VistaAppointmentRequestGateway() );
		}

		public static IServiceFactory VistaAppointmentServicesServiceFactory()
		{
			return new BELBERIA.ServiceFactory.VistaAppointmentServices.ServiceFactory( GatewayInjector.VistaAppointmentGateway() );
		}

		public static IServiceFactory VistaConsultServicesServiceFactory()
		{
			return new BELBERIA.ServiceFactory.VistaConsultServices.ServiceFactory( GatewayInjector.VistaConsultGateway() );
		}

		public static IServiceFactory VistaMedicationServicesServiceFactory()
		{
			return new BELBERIA.ServiceFactory.VistaMedicationServices.ServiceFactory( GatewayInjector.VistaMedicationGateway() );
		}

		public static IServiceFactory VistaPatientSelectionServicesServiceFactory()
		{
			return new BELBERIA.ServiceFactory.VistaPatientSelectionServices.ServiceFactory( GatewayInjector.VistaPatientSelectionGateway() );
		}

		public static IServiceFactory VistaPrivilegedUsersServicesServiceFactory()
		{
			return new BELBERIA.ServiceFactory.VistaPrivilegedUsersServices.ServiceFactory( GatewayInjector.VistaPrivilegedUsersGateway() );
		}

		public static IServiceFactory VistaPtCSchAppointmentServicesServiceFactory()
		{
			return new BELBERIA.ServiceFactory.VistaPtCSchAppointmentServices.ServiceFactory( GatewayInjector.VistaPtCSchAppointmentGateway() );
		}

		public static IServiceFactory VistaVideoVisitAppointmentServicesServiceFactory()
		{
			return new BELBERIA.ServiceFactory.VistaVideoVisitAppointmentServices.ServiceFactory( GatewayInjector.VistaVideoVisitAppointmentGateway() );
		}

		public static IServiceFactory VistaVideoVisitInfoServicesServiceFactory()
		{
			// To add an area, first add a gateway method in GatewayInjector, then add a method
			// here that passes it to the new namespace's ServiceFactory.
			return new BELBERIA.ServiceFactory.VistaVideoVisitInfoServices.ServiceFactory( GatewayInjector.VistaVideoVisitInfoGateway() );
		}
	}
}
