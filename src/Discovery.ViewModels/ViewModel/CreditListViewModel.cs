/*
 * Holds filter values and paged results for a list of credits. It builds paginated queries for the
 * bill service and sends exports through the credit service. GetCreditsAsync(int) builds a full
 * query from the filters, replaces the list contents and records the total, while the
 * PaginateQuery overload adds only the date filters to a caller's query. All calls are scoped to
 * the user service's PcfCode, and TotalItems feeds the export limit check.
 */
using System.ComponentModel;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.Dto.Exports;
using Privivan.Common.Paginate;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;

public class CreditListViewModel : ViewModelListBase<CreditModel>, ICreditListViewModel
{
    private const int _exportItemsLimit = 200;
    private readonly IUserService _userService;
    private readonly IBillService _billService;
    private readonly ICreditService _creditService;

    public IEnumerable<CreditModel> CreditModels { get; private set; } =
        new List<CreditModel>();

    public CreditListViewModel(IUserService userService, IBillService billService, ICreditService creditService)
    {
        _userService = userService;
        _billService = billService;
        _creditService = creditService;
    }

    public string Number { get; set; }
    public DateTime StartDateLocal { get; set; }
    public DateTime EndDateLocal { get; set; }
    public string AmountAllTaxes { get; set; }
    public int ItemsPerPage { get; set; }
    /// <summary>
    /// A plain property here: setting it does not itself call StateHasChanged.
    /// </summary>
    public int TotalItems { get; set; }

    public string Typology { get; set; }
    public int ExportItemsLimit => _exportItemsLimit;
    /// <summary>
    /// True from 201 results upward, given the limit of 200.
    /// </summary>
    public bool ExportItemsOutOfLimits => TotalItems > ExportItemsLimit;

    public async Task<PaginatedResponse<CreditModel>> GetCreditsAsync(int itemsNumber)
    {
        // First page only, sorted by DateLocal descending; each filter below is added only when it
        // is set.
        var query = new PaginateQuery(0, itemsNumber,
            new List<SortParameter> { new SortParameter("DateLocal", ListSortDirection.Descending) },
            new List<Field>());
        if (!string.IsNullOrWhiteSpace(Number))
        {
            query.Fields.Add(new Field("Number", Condition.Contains, Number));
        }

        // An unset date equals DateTime.MinValue; the start bound is midnight of that day in UTC
        // and the end bound is 23:59:59 of its day, so a one-day range covers the full day.
        if (StartDateLocal != DateTime.MinValue)
        {
            query.Fields.Add(new Field("StartDateUtc", Condition.GreaterThanOrEqual,
                StartDateLocal.Date.ToUniversalTime().ToString("u")));
        }
        if (EndDateLocal != DateTime.MinValue)
        {
            query.Fields.Add(new Field("EndDateUtc", Condition.LessThanOrEqual,
                EndDateLocal.Date.AddHours(23).AddMinutes(59).AddSeconds(59).ToUniversalTime().ToString("u")));
        }

        if (!string.IsNullOrWhiteSpace(AmountAllTaxes))
        {
            // Partial text match on the amount.
            query.Fields.Add(new Field("AmountAllTaxes", Condition.Contains, AmountAllTaxes));
        }

        if (!string.IsNullOrWhiteSpace(Typology))
        {
            query.Fields.Add(new Field("Typology", Condition.Equal, Typology));
        }

        // Fetched through the bill service, while exports go through the credit service.
        var credits = await _billService.GetCreditsAsync(_userService.PcfCode, query);
        // Replaces the list contents with this page.
        Clear();
        AddRange(credits.Datas);
        TotalItems = credits.TotalItems;
        return credits;
    }


    public async Task<PaginatedResponse<CreditModel>> GetCreditsAsync(PaginateQuery query)
    {
        // The date fields are appended to the caller's query object, so it still carries them
        // after the call; the number, amount and typology filters are not added here, and the list
        // contents stay unchanged.
        if (StartDateLocal != DateTime.MinValue)
        {
            query.Fields.Add(new Field("StartDateUtc", Condition.GreaterThanOrEqual,
                StartDateLocal.Date.ToUniversalTime().ToString("u")));
        }
        if (EndDateLocal != DateTime.MinValue)
        {
            query.Fields.Add(new Field("EndDateUtc", Condition.LessThanOrEqual,
                EndDateLocal.Date.AddHours(23).AddMinutes(59).AddSeconds(59).ToUniversalTime().ToString("u")));
        }
        var result = await _billService.GetCreditsAsync(_userService.PcfCode, query);
        TotalItems = result.TotalItems;
        return result;
    }

    public async Task<ExportDataDto> ExportCreditsAsync(ExportType exportType, PaginateQuery query)
    {
        // PageSize is raised on the caller's query so the export covers every filtered credit in
        // one page.
        query.PageSize = int.MaxValue;
        return await _creditService.ExportCreditsAsync(_userService.PcfCode, exportType, query).ConfigureAwait(false);
    }
}
