/*
 * Declares a paginated credit list view model. It offers filters for number, date range, amount
 * and typology, fetching by item count or PaginateQuery, and export for a query.
 */
using Discovery.BusinessLogic.Models;
using Discovery.Dto.Exports;
using Privivan.Common.Paginate;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;
public interface ICreditListViewModel : IViewModelList<CreditModel>
{
    //Data bindings
    string Number { get; set; }
    DateTime StartDateLocal { get; set; }
    DateTime EndDateLocal { get; set; }
    string AmountAllTaxes { get; set; }
    string Typology { get; set; }


    //Methods
    Task<PaginatedResponse<CreditModel>> GetCreditsAsync(int itemsNumber);
    Task<PaginatedResponse<CreditModel>> GetCreditsAsync(PaginateQuery query);
    Task<ExportDataDto> ExportCreditsAsync(ExportType exportType, PaginateQuery query);
    int ItemsPerPage { get; set; }
    /// <summary>
    /// Unlike the bill list contract, TotalItems here has a setter, so callers can assign it.
    /// </summary>
    int TotalItems { get; set; }
    int ExportItemsLimit { get; }
    bool ExportItemsOutOfLimits { get; }
}
