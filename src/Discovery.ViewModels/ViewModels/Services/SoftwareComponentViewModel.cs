/*
 * Feeds a software component list for one licence of the current user, sending the user's PcfCode
 * and the License property with every query. The grid overload takes its filters from the caller
 * and replaces the held items with one page. The (skip, take) overload sorts by component name,
 * appends what it gets so successive calls accumulate items, and returns that page as a list. Both
 * overloads update TotalItems, whose setter triggers a re-render.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel.Interface;
using Privivan.Common.Paginate;
using Privivan.Blazor.Components;
using ZalnoMex.Blazor.MVVM;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Discovery.ViewModels.ViewModel;

public class SoftwareComponentViewModel : ViewModelListBase<SoftwareComponentModel>, ISoftwareComponentViewModel
{
    private readonly IUserService _userService;
    private readonly ISoftwareDetailService _softwareDetailService;

    public int _totalItems;
    public int TotalItems
    {
        get => _totalItems;
        private set
        {
            _totalItems = value;
            base.StateHasChanged();
        }
    }
    public int ItemsPerPage { get; set; } = 10;

    public SoftwareComponentViewModel(IUserService userService, ISoftwareDetailService softwareDetailService)
    {
        _userService = userService;
        _softwareDetailService = softwareDetailService;
    }

    /// <summary>
    /// Read on every fetch, so it has to be set before the first page is requested.
    /// </summary>
    public int License { get; set; }

    public async Task<PaginatedResponse<SoftwareComponentModel>> GetComponentsAsync(int skip, int take, string? sortedColumn, SortDirection? sortDirection, List<Field> fields, CancellationToken cancellationToken)
    {
        // sortedColumn and sortDirection are not read here. The query always carries an empty sort
        // list, so ordering is left to the service.
        var paginateQuery = new PaginateQuery(skip, take, new List<SortParameter>(), fields);

        var response = await _softwareDetailService.GetComponentsAsync(_userService.PcfCode, License, paginateQuery, cancellationToken);

        TotalItems = response.TotalItems;
        Clear();
        AddRange(response.Datas);

        return response;
    }

    public async Task<List<SoftwareComponentModel>> GetComponentsAsync(int skip, int take)
    {
        var sortParameters = new List<SortParameter>() { new(nameof(SoftwareComponentModel.ComponentName), ListSortDirection.Ascending) };
        var paginateQuery = new PaginateQuery(skip, take, sortParameters, new List<Field>());

        // Uses CancellationToken.None, so the caller cannot cancel this request.
        var response = await _softwareDetailService.GetComponentsAsync(_userService.PcfCode, License, paginateQuery, CancellationToken.None);

        // There is no Clear here. For example, calling with skip 0 and then skip 10, each with
        // take 10, leaves 20 items held.
        AddRange(response.Datas);
        TotalItems = response.TotalItems;

        return response.Datas.ToList();
    }
}
