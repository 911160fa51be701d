/*
 * Drives CreditListViewModel through a filtered page load, a second load with a query built by the
 * caller, and a CSV export. It checks the PaginateQuery objects the view model hands to
 * GetCreditsAsync. Each query is captured in call order, so queries[0] is the first load and
 * queries[1] the second.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.Dto.Exports;
using Discovery.ViewModels.ViewModel;
using Privivan.Common.Paginate;

namespace Discovery.ViewModels.Tests;

public class CreditListViewModelTests
{
    [Fact]
    public async Task Filters_become_fields_and_the_export_asks_every_row()
    {
        var (userService, billService, creditService) = (Substitute.For<IUserService>(), Substitute.For<IBillService>(), Substitute.For<ICreditService>());
        var queries = new List<PaginateQuery>();
        var export = new ExportDataDto();
        userService.PcfCode.Returns("P");
        // The first call answers a total of 250 with one row; the second and later calls answer a
        // total of 200 with no rows.
        billService.GetCreditsAsync("P", Arg.Do<PaginateQuery>(queries.Add)).Returns(TestHelpers.Page(250, new CreditModel()), TestHelpers.Page<CreditModel>(200));
        // Only a query whose PageSize is int.MaxValue gets the export back, so the Assert.Same
        // below proves that the export asks for every row.
        creditService.ExportCreditsAsync("P", ExportType.Csv, Arg.Is<PaginateQuery>(q => q.PageSize == int.MaxValue)).Returns(export);
        var vm = new CreditListViewModel(userService, billService, creditService)
        {
            Number = "A7", AmountAllTaxes = "50", Typology = "Avoir", StartDateLocal = new(2026, 1, 1), EndDateLocal = new(2026, 1, 31)
        };
        await vm.OnInitializedAsync();
        // The start date stays at midnight, while the end date is pushed to 23:59:59 of its day
        // before the UTC conversion.
        Field[] dates =
        {
            new("StartDateUtc", Condition.GreaterThanOrEqual, new DateTime(2026, 1, 1).ToUniversalTime().ToString("u")),
            new("EndDateUtc", Condition.LessThanOrEqual, new DateTime(2026, 1, 31, 23, 59, 59).ToUniversalTime().ToString("u"))
        };

        await vm.GetCreditsAsync(20);
        // A total of 250 sets ExportItemsOutOfLimits, and the next load's total of 200 clears it.
        Assert.Equal((20, 1, 250, true), (queries[0].PageSize, vm.Count, vm.TotalItems, vm.ExportItemsOutOfLimits));
        await vm.GetCreditsAsync(new PaginateQuery(10, 10, new(), new()));
        // The caller's query has empty Fields, so it gets only the two date fields.
        Assert.Equal(dates, queries[1].Fields);
        Assert.False(vm.ExportItemsOutOfLimits);
        Assert.Same(export, await vm.ExportCreditsAsync(ExportType.Csv, queries[1]));

        // The first load's fields come in this order: Number, the two dates, AmountAllTaxes, then
        // Typology.
        Assert.Equal(dates.Prepend(new("Number", Condition.Contains, "A7")).Append(new("AmountAllTaxes", Condition.Contains, "50")).Append(new("Typology", Condition.Equal, "Avoir")), queries[0].Fields);
    }
}
