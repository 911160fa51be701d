/*
 * Declares a client list view model that fetches paginated clients for an expert or an RVD user.
 * Both queries accept an optional cancellation token.
 */
using Discovery.BusinessLogic.Models;
using Privivan.Common.Paginate;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;
public interface IClientsListViewModel : IViewModelList<ClientModel>
{
    Task<PaginatedResponse<ClientModel>> GetExpertClientsListPaginated(PaginateQuery paginateQuery, CancellationToken cancellationToken = default);
    Task<PaginatedResponse<ClientModel>> GetRvdClientsListPaginated(PaginateQuery paginateQuery, CancellationToken cancellationToken = default);
    /// <summary>
    /// Typed as string here, whereas the folder list contract uses SaasTierType.
    /// </summary>
    string ExpertTiersType { get; set; }
}
