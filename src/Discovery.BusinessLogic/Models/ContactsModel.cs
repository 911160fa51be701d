/*
 * Request models for appointment tickets and call-backs taken by IAppointmentService.
 */
namespace Discovery.BusinessLogic.Models;

public class ContactsModel
{
}

public class CallBackModel
{
}
