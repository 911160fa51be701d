/*
 * Lists and manages the folders of one client for the current user, either through the client's
 * code or, when IsRvd is set, through a licence number. OnCreateAsync records the current tier's
 * code in ExpertPcfCode and loads the client details, and DetachContacts relies on both that code
 * and Model. Folder queries pass the current user's email along with the paging query and
 * cancellation token. Delete and detach report success as a bool that is true only for a 204 No
 * Content reply.
 */
using Discovery.BusinessLogic.Enumerations;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.Saas;
using Privivan.Common.Paginate;
using ZalnoMex.Blazor.MVVM;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Discovery.ViewModels.ViewModel
{
    public class ClientFoldersListViewModel : ViewModelBase<ClientModel>, IClientFoldersListViewModel
    {
        private readonly ISaasFolderService _saasFolderService;
        private readonly ISaasUserService _saasUserService;
        private readonly ITierService _tierService;
        private readonly IUserService _userService;
        
        public string PcfCodeClient { get; set; }
        public string ClientRs { get; set; }
        public string ExpertPcfCode { get; set; }
        public bool IsRvd { get; set; }
        public int LicNumero { get; set; }
        public SaasTierType ExpertTiersType { get; set; }
        
        /// <summary>
        /// Fills the client code into the PageUrls.ExpertClientsListDetailClient format string to
        /// build the page address.
        /// </summary>
        public static string ViewUrl(string clientPcfCode)
            => string.Format(PageUrls.ExpertClientsListDetailClient, clientPcfCode);

        public ClientFoldersListViewModel(
            ISaasFolderService saasFolderService,
            IFolderService folderService,
            IContactService contactService,
            ISaasUserService saasUserService, 
            ITierService tierService,
            IUserService userService)
        {
            _saasFolderService = saasFolderService;
            _saasUserService = saasUserService;
            _tierService = tierService;
            _userService = userService;
            // Read once at construction; later changes to the tier service's value are not
            // reflected here.
            ExpertTiersType = _tierService.SaasTierType;
        }
        

        /// <summary>
        /// Get les dossiers pour un pcfCodeClient et un Expert
        /// </summary>
        public async Task<PaginatedResponse<SaasFolderModel>> GetClientsFoldersByExpert(PaginateQuery paginateQuery,
            CancellationToken cancellationToken = default)
        {
            // Uses the PcfCodeClient property, so it must be set before the call.
            return await _saasFolderService.ExpertAccessibleFolders(PcfCodeClient, _userService.CurrentUser.Email, paginateQuery, cancellationToken);
        }

        /// <summary>
        /// Get les dossiers pour une licence et un Expert
        /// </summary>
        public async Task<PaginatedResponse<SaasFolderModel>> GetClientsFoldersByRvd(int licenceNumber, PaginateQuery paginateQuery,
            CancellationToken cancellationToken = default)
        {
            return await _saasFolderService.RvdAccessibleFoldersByLicence(licenceNumber, _userService.CurrentUser.Email, paginateQuery, cancellationToken);
        }

        public override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }
        
        public async Task<bool> DeleteFolders(int[] ids)
        {
            var ok = true;
            // Any status other than 204 makes the result false, including other success codes such
            // as 200.
            var deleteFoldersResult = await _saasFolderService.DeleteFolders(ids); //204 Noncontent
            if (deleteFoldersResult != StatusCodes.Status204NoContent)
            {
                ok = false;
            }

            return ok;
        }

        public override async Task<object> OnCreateAsync()
        {
            // Recorded here because DetachContacts starts its code list from this value.
            ExpertPcfCode = _tierService.Tier.PcfCode;
            // IsRvd chooses the management type and whether LicNumero is sent; without it the
            // licence number sent is 0.
            return await _saasUserService.GetClientDetails(PcfCodeClient, IsRvd ? FolderManagementType.Revendeur.Value : FolderManagementType.Prescripteur.Value, IsRvd ? LicNumero : 0);
        }

        public async Task<bool> DetachContacts(int[] ids)
        {
            var ok = true;
            // Starts with the code recorded by OnCreateAsync and adds the model's expert code only
            // when it differs from the current tier's, so no code is sent twice; a tier code B and
            // a model code A give [B, A].
            var expertsPcf = new List<string> { ExpertPcfCode };
            if (Model.ExpertPcfCode != _tierService.Tier.PcfCode)
            {
                expertsPcf.Add(Model.ExpertPcfCode);
            }
            var deleteContactsResult = await _saasUserService.DetachFoldersContactsByPcfCodes(ids, expertsPcf);
            if (deleteContactsResult != StatusCodes.Status204NoContent)
            {
                ok = false;
            }

            return ok;
        }

        public async Task<IEnumerable<int>> GetProcessFoldersId()
        {
            // Returns the ids from GetProcessingDeleteFolderIds unchanged.
            return await _saasFolderService.GetProcessingDeleteFolderIds();
        }
    }
}
