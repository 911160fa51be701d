/*
 * Feeds the list of software setups for one licence of the current user. Every query sends the
 * user's PcfCode together with License, StationCount and FicheTechniqueMaitreId, so those
 * properties need values before loading. The grid overload maps the caller's sort through
 * GetSortParameters and replaces the held items with one page. The (skip, take) overload sorts by
 * ComputerIndex ascending with no filters, appends the page to the held items and returns it as a
 * list. Both overloads set TotalItems, whose setter calls StateHasChanged.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel.Interface;
using Privivan.Common.Paginate;
using Privivan.Blazor.Components;
using ZalnoMex.Blazor.MVVM;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Linq;

namespace Discovery.ViewModels.ViewModel;

public class SoftwareSetupViewModel : ViewModelListBase<SoftwareSetupModel>, ISoftwareSetupViewModel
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
            // Notifies the view whenever the count changes, so paging controls update after each
            // fetch.
            base.StateHasChanged();
        }
    }
    public int ItemsPerPage { get; set; } = 10;

    public SoftwareSetupViewModel(IUserService userService, ISoftwareDetailService softwareDetailService)
    {
        _userService = userService;
        _softwareDetailService = softwareDetailService;
    }

    /// <summary>
    /// Read on every setup query, together with StationCount and FicheTechniqueMaitreId below.
    /// </summary>
    public int License { get; set; }

    public int FicheTechniqueMaitreId { get; set; }

    public int StationCount { get; set; }

    public async Task<PaginatedResponse<SoftwareSetupModel>> GetSoftwareSetupAsync(int skip, int take, string? sortedColumn, SortDirection? sortDirection, List<Field> fields, CancellationToken cancellationToken)
    {
        // Unlike the component list, this overload honours the grid's column and direction, using
        // the same null-to-Descending mapping.
        var paginateQuery = new PaginateQuery(skip, take, GetSortParameters(sortedColumn, sortDirection), fields);

        var response = await _softwareDetailService.GetSoftwareSetupsAsync(_userService.PcfCode, License, StationCount, FicheTechniqueMaitreId, paginateQuery, cancellationToken);

        TotalItems = response.TotalItems;
        // Clearing first means the held items mirror exactly the page the grid just requested.
        Clear();
        AddRange(response.Datas);

        return response;
    }

    public async Task<List<SoftwareSetupModel>> GetSoftwareSetupAsync(int skip, int take)
    {
        var sortParameters = new List<SortParameter>() { new(nameof(SoftwareSetupModel.ComputerIndex), ListSortDirection.Ascending) };
        var paginateQuery = new PaginateQuery(skip, take, sortParameters, new List<Field>());

        // No cancellation token reaches this call, and no caller-supplied filters are applied.
        var response = await _softwareDetailService.GetSoftwareSetupsAsync(_userService.PcfCode, License, StationCount, FicheTechniqueMaitreId, paginateQuery, CancellationToken.None);

        // Items accumulate across calls: skip 0 and then skip 10, each with take 10, leave 20
        // setups held, while TotalItems holds the service's overall count.
        AddRange(response.Datas);
        TotalItems = response.TotalItems;

        return response.Datas.ToList();
    }

    private static List<SortParameter> GetSortParameters(string? sortedColumn, SortDirection? componentSortDirection)
    {
        var parameters = new List<SortParameter>();
        // Null or Descending gives Descending, Ascending gives Ascending, and anything else falls
        // back to Descending, so an unsorted grid sending null gets Descending.
        var direction = componentSortDirection is null || componentSortDirection.Value == SortDirection.Descending
            ? System.ComponentModel.ListSortDirection.Descending
            : componentSortDirection == SortDirection.Ascending
            ? System.ComponentModel.ListSortDirection.Ascending
            : System.ComponentModel.ListSortDirection.Descending;

        // A single parameter is always returned, carrying sortedColumn as is, even when it is
        // null.
        parameters.Add(new SortParameter(sortedColumn, direction));

        return parameters;
    }
}
