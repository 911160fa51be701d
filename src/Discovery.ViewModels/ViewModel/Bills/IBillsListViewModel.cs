/*
 * Declares a paginated bill list view model. Bindable filter fields cover number, date range,
 * amount, status, payment mode and typology, alongside paging counts. Bills can be fetched by item
 * count or by a PaginateQuery, and exported to a chosen ExportType for the same query.
 */
using Discovery.BusinessLogic.Models;
using Discovery.Dto.Exports;
using Privivan.Common.Paginate;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;
public interface IBillsListViewModel : IViewModelList<BillModel>
{
    //Data bindings
    public IEnumerable<BillModel> BillModels { get; }

    string Number { get; set; }
    DateTime StartDateLocal { get; set; }
    DateTime EndDateLocal { get; set; }
    string AmountAllTaxes { get; set; }
    string StatusBill { get; set; }
    string PaymentMode { get; set; }
    string Typology { get; set; }
    int ItemsPerPage { get; set; }
    int TotalItems { get; }
    /// <summary>
    /// The export limit is read-only; ExportItemsOutOfLimits reports whether an export would exceed
    /// it, so callers can check before calling ExportBillsAsync.
    /// </summary>
    int ExportItemsLimit { get; }
    bool ExportItemsOutOfLimits { get; }


    //Methods
    Task<PaginatedResponse<BillModel>> GetBillsAsync(int itemsNumber);
    Task<PaginatedResponse<BillModel>> GetBillsAsync(PaginateQuery query);
    Task<ExportDataDto> ExportBillsAsync(ExportType exportType, PaginateQuery query);
}
