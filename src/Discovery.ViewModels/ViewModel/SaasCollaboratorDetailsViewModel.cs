/*
 * Holds the profile of one contact, addressed by Email, and pages the folders linked to that
 * contact. Email must be set before LoadUserInfo or GetFoldersByContact run. LoadUserInfo then
 * fills the collaborator flag, names and validation state from two separate services, and each
 * result is applied only when its own call succeeds.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.Saas;
using Privivan.Common.Paginate;

namespace Discovery.ViewModels.ViewModel
{
    public class SaasCollaboratorDetailsViewModel : ViewModelBase<SaasCollaboratorDetailsModel>, ISaasCollaboratorDetailsViewModel
    {
        /// <summary>
        /// Starts as an empty list so it is not null before anything assigns it.
        /// </summary>
        public IEnumerable<SaasCollaboratorDetailsModel> SaasCollaboratorDetailsModels { get; set; } = new List<SaasCollaboratorDetailsModel>();

        private readonly ISaasFolderService _saasFolderService;
        private readonly ILoginService _loginService;
        private readonly IContactService _contactService;
        private readonly ITierService _tierService;

        public SaasCollaboratorDetailsViewModel(ISaasFolderService saasFolderService, ILoginService loginService, IContactService contactService, ITierService tierService)
        {
            _saasFolderService = saasFolderService;
            _loginService = loginService;
            _contactService = contactService;
            _tierService = tierService;
            // Tier type and own PcfCode are taken from the tier service once, when the view model
            // is built.
            UserSaasTiersType = tierService.SaasTierType;
            MyOwnPcfCode = _tierService.PcfCode;
        }
        
        public string Number { get; set; }

        public string ApplicationName { get; set; }

        public string FolderName { get; set; }

        public string ManagementType { get; set; }
        public string Email { get; set; }

        public int ItemsPerPage { get; set; }

        public int TotalItems { get; set; }

        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public bool IsSaasCollaborator { get; set; }

        public SaasTierType UserSaasTiersType { get; set; }

        public string MyOwnPcfCode { get; set; }

        public bool AccountValidated { get; set; }   
        
        public async Task<PaginatedResponse<SaasFolderModel>> GetFoldersByContact(bool isOwnFolder,
            PaginateQuery paginateQuery, CancellationToken cancellationToken = default)
        {
            // Folder paging is keyed on the Email property, not on a parameter.
            return await _saasFolderService.GetFoldersByContact(Email, isOwnFolder, paginateQuery, cancellationToken);
        }

        public async Task LoadUserInfo()
        {
            var (status, isCollab) = await _contactService.IsSaasCollaborator(Email);
            // On a non-200 status IsSaasCollaborator keeps its previous value, and the user lookup
            // still runs.
            if (status == StatusCodes.Status200OK)
            {
                IsSaasCollaborator = isCollab;
            }
            var user = await _loginService.GetUserByEmail(Email);
            // When no user is found, the names and AccountValidated keep their previous values.
            if (user != null)
            {
                Firstname = user.FirstName;
                Lastname = user.LastName;
                // Only the Active status counts as validated; any other status sets false.
                AccountValidated = user.Status == BusinessLogic.Enumerations.UserStatus.Active;
            }
            
        }
    }
}
