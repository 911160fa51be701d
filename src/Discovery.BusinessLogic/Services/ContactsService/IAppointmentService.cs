/*
 * Appointment and call-back requests. There is one ticket method per ContactType value, each
 * taking the contact model and the licences concerned. Further members cover plain and premium
 * call-backs, licences by PCF code, and checks for an assistance service and premium status.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.BusinessLogic.Services.ContactsService;

public interface IAppointmentService
{
    Task<bool> ZendeskExpertAppointmentTicket(ContactsModel model, List<string> licences);
    Task<bool> ZendeskCommercialEbpAppointmentTicket(ContactsModel model, List<string> licences);
    Task<bool> ZendeskRvdAppointmentTicket(ContactsModel model, List<string> licences);
    Task<bool> CreateCallBackAsync(ContactsModel model);
    Task<bool> CreatePremiumCallBackAsync(CallBackModel model);
    Task<Dictionary<string, string>> GetLicencesByPcfcode();
    Task<bool> HasAssistanceService();
    Task<bool> IsPremiumClient(string pcfCode);
}
