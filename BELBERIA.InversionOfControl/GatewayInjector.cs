/*
 * Maps each gateway interface from the domain layer to one concrete gateway class, so callers
 * depend only on the interfaces. Every method takes no arguments and builds its result with `new`,
 * so each call returns a separate object, no state is shared between callers, and no call order is
 * needed. ServiceFactoryInjector calls these methods to give each service factory its gateway.
 */
using BELBERIA.Data.SQL.Gateways;
using BELBERIA.Data.VistaRpc.Gateways;
using BELBERIA.Data.WebServices.Gateways;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.InversionOfControl
{
	/// <summary>
	/// Static and stateless: to swap the concrete class behind one interface, change the single
	/// return line in the matching method, and every caller gets the new class.
	/// </summary>
	public static class GatewayInjector
	{
		public static IAssignedUserRoleGateway AssignedUserRoleGateway()
		{
			return new AssignedUserRoleGateway();
		}

		public static IJsonWebTokenGateway JsonWebTokenGateway()
		{
			return new JsonWebTokenGateway();
		}

		public static ISSOiGateway SSOiGateway()
		{
			return new SSOiGateway();
		}

		public static IUserRoleGateway UserRoleGateway()
		{
			return new UserRoleGateway();
		}

		public static IVideoVisitsGateway VideoVisitsGateway()
		{
			return new VideoVisitsGateway();
		}

		public static IVistaAppointmentRequestGateway VistaAppointmentRequestGateway()
		{
			return new VistaAppointmentRequestGateway();
		}

		public static IVistaAppointmentGateway VistaAppointmentGateway()
		{
			return new VistaAppointmentGateway();
		}

		public static IVistaConsultGateway VistaConsultGateway()
		{
			return new VistaConsultGateway();
		}

		public static IVistaMedicationGateway VistaMedicationGateway()
		{
			return new VistaMedicationGateway();
		}

		public static IVistaPatientSelectionGateway VistaPatientSelectionGateway()
		{
			return new VistaPatientSelectionGateway();
		}

		public static IVistaPrivilegedUsersGateway VistaPrivilegedUsersGateway()
		{
			return new VistaPrivilegedUsersGateway();
		}

		public static IVistaPtCSchAppointmentGateway VistaPtCSchAppointmentGateway()
		{
			return new VistaPtCSchAppointmentGateway();
		}

		public static IVistaVideoVisitAppointmentGateway VistaVideoVisitAppointmentGateway()
		{
			return new VistaVideoVisitAppointmentGateway();
		}

		public static IVistaVideoVisitInfoGateway VistaVideoVisitInfoGateway()
		{
			return new VistaVideoVisitInfoGateway();
		}
	}
}
