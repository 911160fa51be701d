/*
 * Serves pages of a user's online backup history to a remote data grid. It turns the grid's skip,
 * take and sort arguments into a paginated query and sends it to the backup service with the
 * user's PcfCode. It keeps the returned rows and total count. Setting the total calls
 * StateHasChanged, so the view refreshes after each load.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel.Interface;
using Privivan.Common.Paginate;
using Privivan.Blazor.Components;
using ZalnoMex.Blazor.MVVM;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace Discovery.ViewModels.ViewModel;

public class OnlineBackupHistoryViewModel : ViewModelListBase<OnlineBackupHistoryModel>, IOnlineBackupHistoryViewModel
{
    private readonly IOnlineBackupService _onlineBackupService;
    private readonly IUserService _userService;

    public IEnumerable<OnlineBackupHistoryModel>? OnlineBackupHistories { get; private set; }

    /// <summary>
    /// Assigning this field directly skips the StateHasChanged call that the setter makes.
    /// </summary>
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

    public DateTime StartDateLocal { get; set; }
    public DateTime EndDateLocal { get; set; }
    public int ItemsPerPage { get; set; } = 10;

    public OnlineBackupHistoryViewModel(IUserService userService, IOnlineBackupService onlineBackupService)
    {
        _userService = userService;
        _onlineBackupService = onlineBackupService;
    }
    public async Task<PaginatedResponse<OnlineBackupHistoryModel>> GetOnlineBackupsAsync(int skip, int take, IReadOnlyDictionary<string, DataGridRemoteFilter>? filter, string? sortedColumn, SortDirection? sortDirection, List<Field> fields, CancellationToken cancellationToken)
    {
        // The fields list goes into the query unchanged; only the sort is converted.
        var paginateQuery = new PaginateQuery(skip, take, GetSortParameters(sortedColumn, sortDirection), fields);
        var response = await _onlineBackupService.GetOnlineBackupsHistoryAsync(_userService.PcfCode, paginateQuery, cancellationToken);

        OnlineBackupHistories = response.Datas;
        TotalItems = response.TotalItems;
        return response;
    }

    private static List<SortParameter> GetSortParameters(string? sortedColumn, SortDirection? componentSortDirection)
    {
        var parameters = new List<SortParameter>();
        // No direction and Descending both map to Descending, and only Ascending maps to
        // Ascending. Any other value also falls back to Descending.
        var direction = componentSortDirection is null || componentSortDirection.Value == SortDirection.Descending
            ? System.ComponentModel.ListSortDirection.Descending
            : componentSortDirection == SortDirection.Ascending
            ? System.ComponentModel.ListSortDirection.Ascending
            : System.ComponentModel.ListSortDirection.Descending;

        // The list always holds exactly one entry, even when sortedColumn is null.
        parameters.Add(new SortParameter(sortedColumn, direction));

        return parameters;
    }
}
