/*
 * Holds the filter values and paged results for a list of bills, and turns the filters into a
 * paginated query for the bill service. GetBillsAsync(int) builds its own query from the filters,
 * replaces the list contents with the first page and records the total count. The PaginateQuery
 * overload and ExportBillsAsync instead take a query built by the caller. Every service call is
 * scoped to the user service's PcfCode, and TotalItems drives both re-rendering and the export
 * limit check.
 */
using System.ComponentModel;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.Dto.Exports;
using Privivan.Common.Paginate;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;

public class BillsListViewModel : ViewModelListBase<BillModel>, IBillsListViewModel
{
    /// <summary>
    /// Upper bound of rows for an export; ExportItemsOutOfLimits compares the current total count
    /// with it.
    /// </summary>
    private const int _exportItemsLimit = 200;
    public IEnumerable<BillModel> BillModels { get; private set; }
    public string CurrentUserProfile => userService.AuthentifiedUser.Profile;

    private readonly IUserService userService;
    private readonly IBillService billService;

    public int _totalItems;

    public string Number { get; set; }
    public DateTime StartDateLocal { get; set; }
    /// <summary>
    /// Date liste de facture
    /// </summary>
    public DateTime EndDateLocal { get; set; }
    public string AmountAllTaxes { get; set; }
    public string StatusBill { get; set; }
    public string PaymentMode { get; set; }
    public int ItemsPerPage { get; set; } = 10;
    public int TotalItems
    {
        get => _totalItems;
        private set
        {
            _totalItems = value;
            // Each fetch that sets the count triggers a re-render, so the view shows the new total
            // without making its own call.
            StateHasChanged();
        }
    }

    public string Typology { get;  set ; }

    public int ExportItemsLimit => _exportItemsLimit;
    /// <summary>
    /// Strictly greater: 200 results is still within the limit, 201 is out of it.
    /// </summary>
    public bool ExportItemsOutOfLimits => TotalItems > ExportItemsLimit;

    public BillsListViewModel(IUserService userService,
        IBillService billService)
    {
        this.userService = userService ?? throw new ArgumentNullException(nameof(userService));
        this.billService = billService ?? throw new ArgumentNullException(nameof(billService));
    }

    public override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        StateHasChanged();
    }

    public async Task<PaginatedResponse<BillModel>> GetBillsAsync(int itemsNumber)
    {
        // Always the first page (index 0) with itemsNumber rows, newest DateUtc first; each filter
        // below is appended only when it is set.
        var query = new PaginateQuery(0, itemsNumber,
            new List<SortParameter> { new SortParameter("DateUtc", ListSortDirection.Descending) },
            new List<Field>());
        if (!string.IsNullOrWhiteSpace(Number))
        {
            query.Fields.Add(new Field("Number", Condition.Contains, Number));
        }

        // DateTime.MinValue is the default of an unset date, so it means no lower bound; otherwise
        // the bound is midnight of that day, converted to UTC and written in the sortable "u"
        // format.
        if (StartDateLocal != DateTime.MinValue)
        {
            query.Fields.Add(new Field("StartDateUtc", Condition.GreaterThanOrEqual,
                StartDateLocal.Date.ToUniversalTime().ToString("u")));
        }
        // The end day is stretched to 23:59:59 so the whole day is included; for a date treated as
        // local at UTC+2, this bound becomes 21:59:59 UTC the same day, and a start date becomes
        // 22:00:00 UTC the day before.
        if (EndDateLocal != DateTime.MinValue)
        {
            query.Fields.Add(new Field("EndDateUtc", Condition.LessThanOrEqual,
                EndDateLocal.Date.AddHours(23).AddMinutes(59).AddSeconds(59).ToUniversalTime().ToString("u")));
        }

        // The amount is matched as text with Contains, so a partial value still matches.
        if (!string.IsNullOrWhiteSpace(AmountAllTaxes))
        {
            query.Fields.Add(new Field("AmountAllTaxes", Condition.Contains, AmountAllTaxes));
        }

        if (!string.IsNullOrWhiteSpace(StatusBill))
        {
            query.Fields.Add(new Field("StatusBill", Condition.Equal, StatusBill));
        }

        if (!string.IsNullOrWhiteSpace(Typology))
        {
            query.Fields.Add(new Field("Typology", Condition.Equal, Typology));
        }
        if (!string.IsNullOrWhiteSpace(PaymentMode))
        {
            query.Fields.Add(new Field("PaymentMode", Condition.Equal, PaymentMode));
        }

        var result = await billService.GetBillsAsync(userService.PcfCode, query);
        // The list contents are replaced rather than appended, so each call shows only the latest
        // page.
        Clear();
        AddRange(result.Datas);
        TotalItems = result.TotalItems;
        return result;
    }


    public async Task<PaginatedResponse<BillModel>> GetBillsAsync(PaginateQuery query)
    {
        // The caller's query is sent as is, without the filter properties, and the list contents
        // are left untouched; only the total count is updated.
        var result = await billService.GetBillsAsync(userService.PcfCode, query); 
        TotalItems = result.TotalItems;
        return result;
    }

    public async Task<ExportDataDto> ExportBillsAsync(ExportType exportType, PaginateQuery query)
    {
        // PageSize is raised to int.MaxValue on the caller's query so the export covers the whole
        // filtered set in one page; the query object keeps that size afterwards.
        query.PageSize = int.MaxValue;
        return await billService.ExportBillsAsync(userService.PcfCode, exportType, query).ConfigureAwait(false);
    }

}
