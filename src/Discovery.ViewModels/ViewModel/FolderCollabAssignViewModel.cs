/*
 * Loads one folder's details with the collaborators that have access to it, and sends attach and
 * detach requests for contacts on that folder. The collaborator query is picked from three
 * caller-set flags and the current tier type. Callers set FolderId, ClientPcfCode, IsMyCollabs,
 * IsClientFolder and IsExpertManagement before OnCreateAsync runs. That call fills Collabs and
 * returns the folder details. AssociateDissociate reads the license from the base class's Model.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.Saas;
using Discovery.Dto.Saas;

namespace Discovery.ViewModels.ViewModel;

public class FolderCollabAssignViewModel : ViewModelBase<FolderDetailsModel>, IFolderCollabAssignViewModel
{
    private readonly ISaasFolderService _saasFolderService;
    private readonly ISaasUserService _saasUserService;
    private readonly ITierService _tierService;
    private readonly IContactService _contactService;

    public FolderCollabAssignViewModel(ISaasFolderService saasFolderService,ISaasUserService saasUserService, ITierService tierService, IContactService contactService)
    {
        _saasFolderService = saasFolderService;
        _saasUserService = saasUserService;
        _tierService = tierService;
        _contactService = contactService;
        // Captured once here; OnCreateAsync reads the tier service again instead of this property.
        TierType = tierService.SaasTierType;
    }

    public string ClientPcfCode { get; set; }
    public int FolderId { get; set; }
    
    public IEnumerable<DiscoveryCollabFolderAccessDto> Collabs { get; set; }
    public bool IsMyCollabs { get; set; }

    public bool IsClientFolder { get; set; }
    
    public bool IsExpertManagement { get; set; }
    
    public SaasTierType TierType { get; set; }
    
    public override async Task<object> OnCreateAsync() 
    {
        var tierType = _tierService.SaasTierType;
        bool isClientMixte = tierType.Equals(SaasTierType.ClientMixte);
        // On a client folder the flag is inverted before the query is chosen, and the property
        // itself is overwritten, so each further call on the same client folder flips it again.
        IsMyCollabs = IsClientFolder ? !IsMyCollabs : IsMyCollabs;
        // With IsMyCollabs set, expert management uses the expert query with both codes and its
        // absence uses the access query with an empty code. Otherwise expert management uses the
        // access query with ClientPcfCode, a ClientMixte tier uses the expert query with its own
        // code only, and any other tier uses the expert query with both codes. Example: a client
        // folder with IsMyCollabs false and no expert management flips to true and uses the access
        // query with an empty code.
        Collabs = IsMyCollabs ? IsExpertManagement ? await _saasUserService.GetExpertAccessCollabsByFolder(FolderId,_tierService.PcfCode, ClientPcfCode) : await _saasUserService.GetAccessCollabsByFolder(FolderId, "") 
            : IsExpertManagement ? await _saasUserService.GetAccessCollabsByFolder(FolderId, ClientPcfCode) : isClientMixte ? await _saasUserService.GetExpertAccessCollabsByFolder(FolderId,_tierService.PcfCode) : await _saasUserService.GetExpertAccessCollabsByFolder(FolderId,_tierService.PcfCode, ClientPcfCode);

        return await _saasFolderService.GetFolderDetailsById(FolderId,isClientMixte);
    }

    public async Task<int> AssociateDissociate(string[] rattacheContacts, string[] detachContacts, string pcfCode, int licNumero)
    {
        // A missing license on the model is sent as 0.
        var license = Model.License ?? 0;
        // The request uses the client's code for a client folder and the tier's own code
        // otherwise. An empty contact array yields an empty map rather than a FolderId entry with
        // no contacts.
        DiscoveryAssociateDissociateDto discoveryAssociateDissociateDto = new DiscoveryAssociateDissociateDto()
        {
            PcfCode = IsClientFolder? ClientPcfCode: _tierService.PcfCode,
            LicNumero = license,
            DetachFolderFromContactsList = detachContacts.Length == 0 ? new Dictionary<int, string[]>() : new Dictionary<int, string[]>{
                { FolderId, detachContacts }
            },
            DetachContactFromFoldersList = new Dictionary<string, int[]>{},
            RattachFolderToContactsList =  rattacheContacts.Length == 0 ? new Dictionary<int, string[]>() : new Dictionary<int, string[]>{
                { FolderId, rattacheContacts }
            },
            RattachContactToFoldersList = new Dictionary<string, int[]>{}
        };

        return await _contactService.AssociateDissociate(discoveryAssociateDissociateDto, false);
    }

    public override Task<object> OnSaveAsync(object model)
    {
        return base.OnSaveAsync(model);
    }

}
