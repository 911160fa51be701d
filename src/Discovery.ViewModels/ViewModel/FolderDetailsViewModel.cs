/*
 * Backs a folder details screen: it loads the folder's details, pages the collaborators attached
 * to it, ends a user's Citrix session and detaches a single contact from the folder. The signed-in
 * user is read once at construction, and their PcfCode and email feed the display and the paged
 * collaborator query. OnCreateAsync needs FolderId set first, and for Client-tier users it also
 * refreshes HasAnySaasCollaborator before fetching the details.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.Saas;
using Discovery.Dto.Saas;
using Privivan.Common.Paginate;

namespace Discovery.ViewModels.ViewModel
{
    public class FolderDetailsViewModel : ViewModelBase<FolderDetailsModel>, IFolderDetailsViewModel
    {
        private readonly ISaasFolderService _saasFolderService;
        private readonly ISaasUserService _saasUserService;
        private readonly ITierService _tierService;
        private readonly IContactService _contactService;
        /// <summary>
        /// Authenticated user taken once in the constructor; its Email is passed to every paged
        /// collaborator query.
        /// </summary>
        private readonly UserModel _user;

        public FolderDetailsViewModel(ISaasFolderService saasFolderService, ISaasUserService saasUserService, ITierService tierService, IContactService contactService, IUserService userService)
        {
            _saasFolderService = saasFolderService;
            _saasUserService = saasUserService;
            _tierService = tierService;
            _contactService = contactService;
            _user = userService.AuthentifiedUser;
            CurrentUserPcfCode = _user.PcfCode;
            TierType = _tierService.SaasTierType;
        }
        
        public SaasTierType TierType { get; set; }
        public string CurrentUserPcfCode { get; set; }
        public int FolderId { get; set; }
        public bool HasAnySaasCollaborator { get; set; }

        public async Task<PaginatedResponse<SaasCollaboratorModel>> GetCollabsAttachedTofolderById(int folderId,
            bool isFolderTiersContact, PaginateQuery paginateQuery,
            CancellationToken cancellationToken = default)
        {
            // The signed-in user's email travels with the paging query and the cancellation token.
            return await _saasUserService.GetCollabsAttachedTofolderById(folderId, isFolderTiersContact, paginateQuery,_user.Email, cancellationToken);
        }

        /// <summary>
        /// Returns the service's integer result unchanged.
        /// </summary>
        public async Task<int> KillUserCitrixSession(string email)
        {
            return await _saasUserService.KillUserCitrixSession(email);
        }

        /// <summary>
        /// Detaches exactly one contact, identified by email, from FolderId. All other maps are
        /// sent empty, so nothing is attached and no other folder is touched.
        /// </summary>
        public async Task<int> AssociateDissociate(string email, string pcfCode, int licNumero)
        {
            DiscoveryAssociateDissociateDto discoveryAssociateDissociateDto = new DiscoveryAssociateDissociateDto()
            {
                PcfCode = pcfCode,
                LicNumero = licNumero,
                DetachFolderFromContactsList = new Dictionary<int, string[]>
                {
                    { FolderId, new[] { email } }
                },
                DetachContactFromFoldersList = new Dictionary<string, int[]>{},
                RattachFolderToContactsList = new Dictionary<int, string[]>{},
                RattachContactToFoldersList = new Dictionary<string, int[]>{}
            };

            return await _contactService.AssociateDissociate(discoveryAssociateDissociateDto, false);
        }
        
       public override async Task<object> OnCreateAsync()
        {
            // Only ClientMixte changes how the details are fetched, and only Client triggers the
            // collaborator refresh. Other tiers leave HasAnySaasCollaborator at whatever value it
            // already holds.
            var isClientMixte = _tierService.SaasTierType.Equals(SaasTierType.ClientMixte);
            if (_tierService.SaasTierType.Equals(SaasTierType.Client))
            {
                await RefreshSaasCollab();
            }
            
            return await _saasFolderService.GetFolderDetailsById(FolderId, isClientMixte);

        }

        /// <summary>
        /// Updates HasAnySaasCollaborator only on a 200 status and leaves it unchanged otherwise.
        /// The return value is true in every case, so it does not signal a failed lookup.
        /// </summary>
        public async Task<bool> RefreshSaasCollab()
        {
            var (status, result) = await _contactService.HasAnySaasCollaborator();
            if (status == StatusCodes.Status200OK)
            {
                HasAnySaasCollaborator = result;
            }
            return true;
        } 
    }
}
