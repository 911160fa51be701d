/*
 * Backs an online backup page. A paged grid calls GetOnlineBackupsAsync for each page, which
 * queries the backup service for the user's PcfCode, records the total count and replaces the held
 * list with that page. Per-file storage usage is loaded into BackupFilesSize during initialization
 * and reloaded after each successful delete. FilesUsagePercentage turns one usage entry into a
 * whole percentage.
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
using System.Linq;
using System;

namespace Discovery.ViewModels.ViewModel;

public class OnlineBackupViewModel : ViewModelListBase<OnlineBackupModel>, IOnlineBackupViewModel
{
    private readonly IOnlineBackupService _onlineBackupService;
    private readonly IUserService _userService;

    public int _totalItems;
    /// <summary>
    /// The setter also calls StateHasChanged, so any pager bound to this count re-renders with the
    /// new total.
    /// </summary>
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
    public List<OnlineBackupFileSizeModel> BackupFilesSize { get; private set; }
    public int ItemsPerPage { get; set; } = 10;

    public OnlineBackupViewModel(IUserService userService, IOnlineBackupService onlineBackupService)
    {
        _userService = userService;
        _onlineBackupService = onlineBackupService;
    }

    public override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Runs only after base initialization has finished, so BackupFilesSize is filled once per
        // page load.
        await RefreshBackupFileSizes();
    }

    public async Task<PaginatedResponse<OnlineBackupModel>> GetOnlineBackupsAsync(int skip, int take, string? sortedColumn, SortDirection? sortDirection, List<Field> fields, CancellationToken cancellationToken)
    {
        // The caller's column and direction are converted by GetSortParameters, and the State
        // filter below is added to the query's fields on every call.
        var paginateQuery = new PaginateQuery(skip, take, GetSortParameters(sortedColumn, sortDirection), fields);
        //By default, get only activated backups
        paginateQuery.Fields.Add(new Field("State", Condition.Equal, 10.ToString()));

        var response = await _onlineBackupService.GetOnlineBackupsAsync(_userService.PcfCode, paginateQuery, cancellationToken);

        TotalItems = response.TotalItems;
        // Clearing before AddRange keeps only the current page in the list instead of accumulating
        // earlier pages.
        Clear();
        AddRange(response.Datas);

        return response;
    }

    private static List<SortParameter> GetSortParameters(string? sortedColumn, SortDirection? componentSortDirection)
    {
        var parameters = new List<SortParameter>();
        // Null or Descending gives Descending, Ascending gives Ascending, and any other value also
        // falls back to Descending. For example, a grid with no sort state sends null and gets
        // Descending.
        var direction = componentSortDirection is null || componentSortDirection.Value == SortDirection.Descending
            ? System.ComponentModel.ListSortDirection.Descending
            : componentSortDirection == SortDirection.Ascending
            ? System.ComponentModel.ListSortDirection.Ascending
            : System.ComponentModel.ListSortDirection.Descending;

        // Exactly one sort parameter is produced, even when sortedColumn is null.
        parameters.Add(new SortParameter(sortedColumn, direction));

        return parameters;
    }

    public async Task<bool> DeleteOnlineBackupAsync(int backupId)
    {
        var httpResponseStatus = await _onlineBackupService.DeleteOnlineBackupAsync(backupId);
        // For a single delete, only a 200 status counts as success, and the usage figures are
        // refreshed only then.
        bool isSuccess = httpResponseStatus == StatusCodes.Status200OK;

        if (isSuccess)
            await RefreshBackupFileSizes();

        return isSuccess;

    }

    public async Task<bool> DeleteOnlineBackupsAsync(IEnumerable<int> backupIds)
    {
        var httpResponseStatus = await _onlineBackupService.DeleteOnlineBackupsAsync(backupIds);
        // A bulk delete also accepts 206, so a partly applied batch still returns true and still
        // triggers the usage refresh.
        bool isSuccess = httpResponseStatus == StatusCodes.Status200OK || httpResponseStatus == StatusCodes.Status206PartialContent;

        if (isSuccess)
            await RefreshBackupFileSizes();

        return isSuccess;
    }

    public int FilesUsagePercentage(OnlineBackupFileSizeModel model)
        => (int)Math.Floor(((double)model.UsedSpace * 100) / model.TotalSpace);

    private Task<IEnumerable<OnlineBackupFileSizeModel>> GetOnlineBackupFilesSizeAsync()
        => _onlineBackupService.GetOnlineBackupFilesSizeAsync(_userService.PcfCode);

    private async Task RefreshBackupFileSizes()
        => BackupFilesSize = (await GetOnlineBackupFilesSizeAsync()).ToList();
}
