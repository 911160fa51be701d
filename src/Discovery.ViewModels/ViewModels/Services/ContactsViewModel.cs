/*
 * Exposes contact and callback actions to the UI by handing each request to the appointment
 * service, while the tier service supplies the current user's PcfCode, tier and tier type. Apart
 * from the two injected services it keeps no state, and every call goes straight through with no
 * extra processing.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Models.Contacts;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.ContactsService;
using Discovery.ViewModels.Forms;
using Discovery.ViewModels.ViewModel.Interface;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Privivan.Authentification.Dtos.TierTypeExtensions;

namespace Discovery.ViewModels.ViewModel;

public class ContactsViewModel : WithFormViewModelBase<ContactsModel>, IContactsViewModel
{
    private readonly IAppointmentService _appointmentService;
    private readonly ITierService _tierService;

    public ContactsViewModel(IAppointmentService appointmentService, ITierService tierService)
    {
        _appointmentService = appointmentService;
        _tierService = tierService;
    }

    public async Task<bool> CreateCallBackAsync(ContactsModel model)
    {
        return await _appointmentService.CreateCallBackAsync(model);
    }

    /// <summary>
    /// Expert, Ebp and Rvd each map to their own ticket request, which receives the model and the
    /// licence list. Any other ContactType returns false without calling the service.
    /// </summary>
    public async Task<bool> CreateContactFormAsync(ContactsModel model, ContactType type, List<string> licences)
    {
        return type switch
        {
            ContactType.Expert => await _appointmentService.ZendeskExpertAppointmentTicket(model, licences),
            ContactType.Ebp => await _appointmentService.ZendeskCommercialEbpAppointmentTicket(model, licences),
            ContactType.Rvd => await _appointmentService.ZendeskRvdAppointmentTicket(model, licences),
            _ => false,
        };
    }

    public async Task<bool> CreatePremiumCallBack(CallBackModel model)
    {
        return await _appointmentService.CreatePremiumCallBackAsync(model);
    }

    public async Task<Dictionary<string, string>> GetUserLicences() =>
        await _appointmentService.GetLicencesByPcfcode();

    public async Task<bool> HasAssistanceService()
    {
        return await _appointmentService.HasAssistanceService();
    }

    /// <summary>
    /// Premium status is looked up for the PcfCode held by the tier service, not for a code passed
    /// in by the caller.
    /// </summary>
    public async Task<bool> IsContactPremium() => await _appointmentService.IsPremiumClient(_tierService.PcfCode);

    /// <summary>
    /// Read from the tier already held by the tier service, so no asynchronous call is made.
    /// </summary>
    public bool IsTiersVip() => _tierService.Tier.IsVip;

    /// <summary>
    /// True when the tier type is an expert, or when the statically imported
    /// IsRevendeurOrIsIntegrateur extension holds for it.
    /// </summary>
    public bool IsUserExpertOrRvd() => _tierService.TierType.IsExpert() || _tierService.TierType.IsRevendeurOrIsIntegrateur();
}
