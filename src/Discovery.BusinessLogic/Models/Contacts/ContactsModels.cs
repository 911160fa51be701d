/*
 * Contact kinds, one for each IAppointmentService ticket method.
 */
namespace Discovery.BusinessLogic.Models.Contacts;

public enum ContactType
{
    Expert,
    Ebp,
    Rvd
}
