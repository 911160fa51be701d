/*
 * Exposes two paginated client lists to a view and forwards each query and cancellation token
 * unchanged. The expert's clients come from ITierService and the Rvd clients come from
 * ISaasUserService.
 */
using System.Threading;
using System.Threading.Tasks;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.Saas;
using Privivan.Common.Paginate;

namespace Discovery.ViewModels.ViewModel;

public class ClientsListViewModel : ViewModelListBase<ClientModel>, IClientsListViewModel
{
    private readonly ITierService _tierService;
    private readonly ISaasUserService _saasUserService;

    public ClientsListViewModel(ITierService tierService,
                                       ISaasUserService saasUserService)
    {
        _tierService = tierService;
        _saasUserService = saasUserService;
        // Copied once at construction, so a later change to the tier service's SaasType shows up
        // here only if the property is set again.
        ExpertTiersType = _tierService.SaasType;
    }
    public string ExpertTiersType { get; set; }

    public async Task<PaginatedResponse<ClientModel>> GetExpertClientsListPaginated(PaginateQuery paginateQuery, CancellationToken cancellationToken = default)
    {
        return await _tierService.GetExpertClientsListPaginated(paginateQuery, cancellationToken);
    }
    public async Task<PaginatedResponse<ClientModel>> GetRvdClientsListPaginated(PaginateQuery paginateQuery, CancellationToken cancellationToken = default)
    {
        return await _saasUserService.GetRvdClientsListPaginated(paginateQuery, cancellationToken);
    }
}
