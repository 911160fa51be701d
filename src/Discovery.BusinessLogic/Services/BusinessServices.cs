/*
 * Service contracts for bills and credits, software management and details, online backups, trial
 * versions and SaaS console associations. Lists come back as PaginatedResponse pages driven by a
 * PaginateQuery. Exports return an ExportDataDto in the chosen ExportType. Many methods take the
 * tier's PCF code to scope the data.
 */
using Discovery.BusinessLogic.Models;
using Discovery.Dto.Exports;

namespace Discovery.BusinessLogic.Services;

public interface IBillService
{
    /// <summary>
    /// Bills and credits are both paged here, while exporting credits belongs to ICreditService.
    /// </summary>
    Task<PaginatedResponse<BillModel>> GetBillsAsync(string pcfCode, PaginateQuery query);
    Task<ExportDataDto> ExportBillsAsync(string pcfCode, ExportType exportType, PaginateQuery query);
    Task<PaginatedResponse<CreditModel>> GetCreditsAsync(string pcfCode, PaginateQuery query);
}

public interface ICreditService
{
    Task<ExportDataDto> ExportCreditsAsync(string pcfCode, ExportType exportType, PaginateQuery query);
}

public interface IManageSoftwareService
{
    /// <summary>
    /// The result tuple has unnamed int, string and bool items, so callers depend on their order.
    /// </summary>
    Task<(int, string, bool)> ManageSoftwareRequest(ManageSoftwareModel request);
}

public interface ISoftwareDetailService
{
    Task<PaginatedResponse<SoftwareComponentModel>> GetComponentsAsync(string pcfCode, int license, PaginateQuery query, CancellationToken cancellationToken);
    /// <summary>
    /// Setups are paged per licence, with the station count and a technical sheet id passed through
    /// alongside.
    /// </summary>
    Task<PaginatedResponse<SoftwareSetupModel>> GetSoftwareSetupsAsync(string pcfCode, int license, int stationCount, int ficheTechniqueMaitreId, PaginateQuery query, CancellationToken cancellationToken);
}

public interface IOnlineBackupService
{
    Task<PaginatedResponse<OnlineBackupModel>> GetOnlineBackupsAsync(string pcfCode, PaginateQuery query, CancellationToken cancellationToken);
    Task<PaginatedResponse<OnlineBackupHistoryModel>> GetOnlineBackupsHistoryAsync(string pcfCode, PaginateQuery query, CancellationToken cancellationToken);
    Task<IEnumerable<OnlineBackupFileSizeModel>> GetOnlineBackupFilesSizeAsync(string pcfCode);
    Task<bool> SaveOnlineBackupAsync(OnlineBackupModel backup);
    /// <summary>
    /// The single and batch deletes take OnlineBackupModel.Id values and return an int.
    /// </summary>
    Task<int> DeleteOnlineBackupAsync(int backupId);
    Task<int> DeleteOnlineBackupsAsync(IEnumerable<int> backupIds);
}

public interface ITrialVersionsService
{
    Task<PaginatedResponse<TrialVersionsOnLineModel>> GetTrialVersionsOnLineAsync(string pcfCode, PaginateQuery query);
    Task<bool> CreateTrialVersionsOnLineAsync(TrialVersionsOnLineCreateModel model);
    /// <summary>
    /// Two overloads, one for a single entry and one for several, both with the user's e-mail and
    /// PCF code.
    /// </summary>
    Task<bool> DeleteTrialVersionsOnLineAsync(TrialVersionsOnLineModel model, string email, string pcfCode);
    Task<bool> DeleteTrialVersionsOnLineAsync(IEnumerable<TrialVersionsOnLineModel> models, string email, string pcfCode);
    Task<IEnumerable<SaasDemoArticleDto>> GetSaasDemoArticleAsync();
    /// <summary>
    /// Available articles are fetched per PCF code and carry a CountryCode, which the full article
    /// list lacks.
    /// </summary>
    Task<IEnumerable<SaasDemoArticleAvailableDto>> GetAvailableSaasDemoArticleAsync(string pcfCode);
}

public interface IConsoleSaasService
{
    /// <summary>
    /// Each association takes one party model from PartnerModels and returns an int.
    /// </summary>
    Task<int> AssociateExpert(ExpertModel expert);
    Task<int> AssociateRvd(RevendeurModel revendeur);
    Task<int> AssociateClient(ClientModel client);
}

public interface IFolderService
{
}
