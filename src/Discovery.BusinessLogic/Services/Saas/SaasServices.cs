/*
 * Contracts of the SaaS console. They cover folders (listing by tier, contact, expert access or
 * reseller licence, creating and deleting), collaborators and clients, licences by management
 * type, and article labels. Listing methods page through a PaginateQuery and accept a
 * CancellationToken. The others return DTOs, ints or bools.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Models.ConsoleSaas.CollabDetails;
using Discovery.Dto.Licences;
using Discovery.Dto.Www;

namespace Discovery.BusinessLogic.Services.Saas;

public interface ISaasFolderService
{
    Task<FolderDetailsModel> GetFolderDetailsById(int folderId, bool isClientMixte);
    Task<PaginatedResponse<SaasFolderModel>> GetFoldersByPcfCode(PaginateQuery paginateQuery, CancellationToken cancellationToken);
    Task<PaginatedResponse<SaasFolderModel>> GetFoldersByContact(string email, bool isOwnFolder, PaginateQuery paginateQuery, CancellationToken cancellationToken);
    Task<PaginatedResponse<SaasFolderModel>> ExpertAccessibleFolders(string pcfCode, string email, PaginateQuery paginateQuery, CancellationToken cancellationToken);
    Task<PaginatedResponse<SaasFolderModel>> RvdAccessibleFoldersByLicence(int licenceNumber, string email, PaginateQuery paginateQuery, CancellationToken cancellationToken);
    /// <summary>
    /// licenceNumber is a string here, while RvdAccessibleFoldersByLicence takes an int.
    /// </summary>
    Task<IEnumerable<DiscoverySaasFolderAssignDto>> GetFoldersByLicenceNumberAssociateToCollabByEmail(string licenceNumber, string email);
    Task<IEnumerable<int>> GetProcessingDeleteFolderIds();
    Task<int> DeleteFolders(int[] ids);
    Task<int> CreateFolder(CreateFolderModel folder, string pcfCode, string articleCode);
}

public interface ISaasUserService
{
    Task<IEnumerable<DiscoveryCollabFolderAccessDto>> GetAccessCollabsByFolder(int folderId, string clientPcfCode);
    /// <summary>
    /// clientPcfCode defaults to null, so callers may leave it out.
    /// </summary>
    Task<IEnumerable<DiscoveryCollabFolderAccessDto>> GetExpertAccessCollabsByFolder(int folderId, string pcfCode, string clientPcfCode = null);
    Task<PaginatedResponse<SaasCollaboratorModel>> GetCollabsAttachedTofolderById(int folderId, bool isFolderTiersContact, PaginateQuery paginateQuery, string email, CancellationToken cancellationToken);
    Task<PaginatedResponse<SaasCollaboratorModel>> GetSaasCollaboratorModelByPcfCode(string pcfCode, PaginateQuery paginateQuery, CancellationToken cancellationToken);
    Task<PaginatedResponse<ClientModel>> GetRvdClientsListPaginated(PaginateQuery paginateQuery, CancellationToken cancellationToken);
    Task<IEnumerable<ClientModel>> GetExpertClientsListAsync();
    /// <summary>
    /// managementType takes a FolderManagementType.Value code: "CLI", "PRE" or "RVD".
    /// </summary>
    Task<ClientModel> GetClientDetails(string pcfCode, string managementType, int licenceNumber);
    Task<CollabDetailsModel> GetCollabDetailsModelByEmail(string email);
    Task<IEnumerable<DiscoverySaasCollabAccessDto>> GetSaasCollabList();
    Task<int> GetSaasCollabMaxNumbers();
    Task<bool> AddRemovePreContactFromSaasCollab(DiscoveryAddRemoveSaasCollabContactsDto contacts);
    /// <summary>
    /// Detaches the given PCF codes from each of the given folder ids and returns an int.
    /// </summary>
    Task<int> DetachFoldersContactsByPcfCodes(int[] folderIds, List<string> pcfCodes);
    Task<int> KillUserCitrixSession(string email);
}

public interface ISaasLicenceService
{
    /// <summary>
    /// managementType takes the same FolderManagementType.Value codes as the folder and client
    /// lookups.
    /// </summary>
    Task<IEnumerable<DiscoveryWwwLicenceDto>> GetLicencesByPcfCode(string pcfCode, string managementType);
    Task<IEnumerable<DiscoveryWwwLicenceDto>> GetRvdClientLicencesByPcfCode(string pcfCode);
    Task<IEnumerable<DiscoveryEbpLicencesDto>> GetLicensesByPcfcodeWithOptionalLicUseFilter(string pcfCode, string managementType);
}

public interface ISaasArticleService
{
    Task<IEnumerable<DiscoverySaasArticleLibelleDto>> GetArticlesAsync();
}
