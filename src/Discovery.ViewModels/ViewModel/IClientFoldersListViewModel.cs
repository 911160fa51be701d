/*
 * Declares a client folder list view model. It fetches paginated folders by expert or by licence
 * number, and deletes folders or detaches contacts by id arrays, each reporting success as bool.
 * It also exposes client/expert codes, an RVD flag and a tier type.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Privivan.Common.Paginate;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;
public interface IClientFoldersListViewModel : IViewModel<ClientModel>
{
    Task<PaginatedResponse<SaasFolderModel>> GetClientsFoldersByExpert(PaginateQuery paginateQuery, CancellationToken cancellationToken = default);
    Task<PaginatedResponse<SaasFolderModel>> GetClientsFoldersByRvd(int licenceNumber, PaginateQuery paginateQuery, CancellationToken cancellationToken = default);
    Task<bool> DeleteFolders(int[] ids);
    Task<bool> DetachContacts(int[] Ids);

    string PcfCodeClient { get; set; }
    string ExpertPcfCode { get; set; }
    bool IsRvd { get; set; }
    /// <summary>
    /// Returns the ids of processing folders as a sequence, separate from the paginated queries.
    /// </summary>
    Task<IEnumerable<int>> GetProcessFoldersId();
    int LicNumero { get; set; }
    SaasTierType ExpertTiersType { get; set; }
}
