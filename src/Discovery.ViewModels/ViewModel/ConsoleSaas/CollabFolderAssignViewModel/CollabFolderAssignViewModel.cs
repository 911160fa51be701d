/*
 * Backs a screen that assigns one collaborator, identified by Email, to folders under a licence.
 * Initialize either loads an expert's client companies, or loads the user's own licences and
 * preselects the first. In the company case, licence selection stays disabled until
 * GetLicensesByPcfCode loads a chosen company's licences. GetFoldersByLicenseNumber then loads
 * folders and seat counts and enables the list. CollabsFoldersAssignments sends the chosen detach
 * and attach ids. The folder step reads the last loaded licence list, so a licence load must come
 * first.
 */
using Discovery.BusinessLogic.Enumerations;
using Discovery.BusinessLogic.Models.ConsoleSaas.CollabDetails;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.Saas;
using Discovery.Dto.Licences;
using Discovery.Dto.Saas;
using Discovery.Dto.Www;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel.ConsoleSaas.CollabFolderAssignViewModel
{
    public class CollabFolderAssignViewModel : ViewModelBase<CollabDetailsModel>, ICollabFolderAssignViewModel
    {
        private readonly ITierService _tierService;
        private readonly IUserService _userService;
        private readonly ISaasLicenceService _saasLicenceService;
        private readonly ISaasFolderService _saasFolderService;
        private readonly ISaasUserService _saasUserService;
        private readonly IContactService _contactService;

        /// <summary>
        /// Enabled only once a licence's folders are loaded; choosing another company disables it
        /// again.
        /// </summary>
        public bool ListDisabled { get; set; } = true;

        public string Email { get; set; }
        public bool IsExpertSaas { get; set; }
        public bool IsOwnCollabs { get; set; }
        public bool SelectDisabledForLicences { get; set; }

        public Dictionary<string, string> CompaniesNames { get; set; } = new();
        public string RsPcfCode { get; set; }
        public string LicenseNumber { get; set; }
        public Dictionary<string, string> CompanyLicenses { get; set; } = new();
        public int LicenseMaxUsers { get; set; }
        public int LicenseActualNumberUsers { get; set; }
        public int NumberFreeLicencePlaces { get; set; }
        public List<DiscoverySaasFolderAssignDto> Folders { get; set; } = new();
        /// <summary>
        /// Licences from the last load, kept to read the selected licence's seat limit.
        /// </summary>
        private List<DiscoveryEbpLicencesDto> DiscoveryEbpLicencesList { get; set; }

        public CollabFolderAssignViewModel(ITierService tierService, IUserService userService, ISaasLicenceService saasLicenceService, ISaasFolderService saasFolderService, ISaasUserService saasUserService, IContactService contactService)
        {
            _tierService = tierService;
            _userService = userService;
            _saasLicenceService = saasLicenceService;
            _saasFolderService = saasFolderService;
            _saasUserService = saasUserService;
            _contactService = contactService;
            IsExpertSaas = _tierService.SaasTierType.IsExpertSaas();
        }

        /// <summary>
        /// Email must be set beforehand, since the model is fetched by that address.
        /// </summary>
        public override async Task<object> OnCreateAsync()
        {
            return await _saasUserService.GetCollabDetailsModelByEmail(Email);
        }

        public async Task Initialize()
        {
            // An expert handling clients' collaborators must pick a company first, so only company
            // names are loaded and the licence select stays disabled.
            if (IsExpertSaas && !IsOwnCollabs)
            {
                SelectDisabledForLicences = true;
                var clientsListAsync = await _saasUserService.GetExpertClientsListAsync();
                // Distinct drops repeated code/name pairs, but one code with two different names
                // would still make ToDictionary throw.
                CompaniesNames = clientsListAsync
                    .Select(x => new
                    {
                        x.PcfCode,
                        x.RaisonSociale
                    }).Distinct()
                    .ToDictionary(d => d.PcfCode, d => d.RaisonSociale);
            }
            else
            {
                // Own licences are filtered with the Client management type, while a client
                // company's licences use Prescripteur.
                DiscoveryEbpLicencesList = (await _saasLicenceService.GetLicensesByPcfcodeWithOptionalLicUseFilter(_userService.PcfCode, FolderManagementType.Client.Value)).ToList();
                CompanyLicenses = DiscoveryEbpLicencesList
                    .Select(x => new
                    {
                        LicNumero = x.LicNumero.ToString(),
                        x.ArtLib
                    }).Distinct()
                    .ToDictionary(d => d.LicNumero, d => d.ArtLib);

                // Own collaborators with no licence keep the select disabled; otherwise the first
                // licence is preselected below.
                if (IsOwnCollabs && !CompanyLicenses.Any())
                {
                    SelectDisabledForLicences = true;
                }

                RsPcfCode = _userService.PcfCode;
                if (CompanyLicenses.Count > 0)
                {
                    LicenseNumber = CompanyLicenses.First().Key;
                }
            }
        }

        public async Task GetLicensesByPcfCode(string pcfCode)
        {
            // A new company re-enables the licence select, disables the folder list and drops the
            // previous company's licences before the request.
            SelectDisabledForLicences = false;
            ListDisabled = true;
            RsPcfCode = pcfCode;
            CompanyLicenses = new Dictionary<string, string>();
            DiscoveryEbpLicencesList = (await _saasLicenceService.GetLicensesByPcfcodeWithOptionalLicUseFilter(pcfCode, FolderManagementType.Prescripteur.Value)).ToList();

            CompanyLicenses = DiscoveryEbpLicencesList
                .Select(x => new
                {
                    LicNumero = x.LicNumero.ToString(),
                    x.ArtLib
                }).Distinct()
                .ToDictionary(d => d.LicNumero, d => d.ArtLib);
            if (CompanyLicenses.Count > 0)
            {
                LicenseNumber = CompanyLicenses.First().Key;
            }
        }

        public async Task GetFoldersByLicenseNumber(string licenseNumber)
        {
            if (!string.IsNullOrEmpty(licenseNumber))
            {
                LicenseNumber = licenseNumber;
                Folders = (await _saasFolderService.GetFoldersByLicenceNumberAssociateToCollabByEmail(licenseNumber, Email)).ToList();
                // The number must match a loaded licence; otherwise FirstOrDefault yields null and
                // reading the seat limit throws.
                LicenseMaxUsers = DiscoveryEbpLicencesList.Where(w => w.LicNumero.ToString().Equals(licenseNumber)).FirstOrDefault()!.ServSaasUsers;
                // Used seats come from the first folder's licence-wide total, or 0 without
                // folders. With a limit of 10 and a total of 4, there are 6 free places.
                LicenseActualNumberUsers = Folders?.FirstOrDefault()?.TotalUsersOnLicense ?? 0;
                NumberFreeLicencePlaces = LicenseMaxUsers - LicenseActualNumberUsers;
                ListDisabled = false;
            }
        }

        public async Task<int> CollabsFoldersAssignments(int[] detachFoldersId, int[] rattachFoldersId)
        {
            // A missing or non-numeric licence number leaves licNumero at 0.
            int.TryParse(LicenseNumber, out var licNumero);

            DiscoveryAssociateDissociateDto associateDissociateDto = new()
            {
                PcfCode = RsPcfCode,
                LicNumero = licNumero,
                DetachFolderFromContactsList = new Dictionary<int, string[]> { },
                DetachContactFromFoldersList = detachFoldersId.Length == 0 ? new Dictionary<string, int[]> { } : new Dictionary<string, int[]>
                {
                    { Email, detachFoldersId }
                },
                RattachFolderToContactsList = new Dictionary<int, string[]> { },
                RattachContactToFoldersList = rattachFoldersId.Length == 0 ? new Dictionary<string, int[]> { } : new Dictionary<string, int[]>
                {
                    { Email, rattachFoldersId }
                },
            };

            return await _contactService.AssociateDissociate(associateDissociateDto, false);
        }
    }
}
