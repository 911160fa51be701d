/*
 * Checks how the bills list turns its filter properties into the PaginateQuery sent to the bill
 * service, and how it reads the page back. Every bill stub is keyed on the PCF code "PCF1" from
 * the substituted user service, so the view model must pass that code through. The first test
 * compares the captured fields one by one and reads back count and total. The second covers empty
 * filters, the export-limit flag and the export query.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.Dto.Exports;
using Discovery.ViewModels.ViewModel;
using Privivan.Common.Paginate;

namespace Discovery.ViewModels.Tests;

public class BillsListViewModelTests
{
    private readonly IUserService _userService = Substitute.For<IUserService>();
    private readonly IBillService _billService = Substitute.For<IBillService>();

    public BillsListViewModelTests() => _userService.PcfCode.Returns("PCF1");

    [Fact]
    public async Task GetBillsAsync_turns_each_filled_filter_into_a_field_and_fills_the_list()
    {
        PaginateQuery sent = null;
        // The page holds two bills and reports 250 items in total. The later asserts read these
        // back as Count and TotalItems.
        _billService.GetBillsAsync("PCF1", Arg.Do<PaginateQuery>(q => sent = q)).Returns(TestHelpers.Page(250, new BillModel(), new BillModel()));
        var start = new DateTime(2026, 1, 1);
        var end = new DateTime(2026, 1, 31);
        var viewModel = new BillsListViewModel(_userService, _billService)
        {
            Number = "F12", StartDateLocal = start, EndDateLocal = end, AmountAllTaxes = "100",
            StatusBill = "Paid", Typology = "Bill", PaymentMode = "Card"
        };
        await viewModel.OnInitializedAsync();

        await viewModel.GetBillsAsync(20);

        Assert.Equal(20, sent.PageSize);
        // Text filters use Contains and choice filters use Equal. Dates are sent as UTC in the "u"
        // format. The end date is pushed to 23:59:59 of its day, so a midnight end date still
        // covers the whole last day.
        Assert.Equal(new[]
        {
            new Field("Number", Condition.Contains, "F12"),
            new Field("StartDateUtc", Condition.GreaterThanOrEqual, start.ToUniversalTime().ToString("u")),
            new Field("EndDateUtc", Condition.LessThanOrEqual, end.AddHours(23).AddMinutes(59).AddSeconds(59).ToUniversalTime().ToString("u")),
            new Field("AmountAllTaxes", Condition.Contains, "100"),
            new Field("StatusBill", Condition.Equal, "Paid"),
            new Field("Typology", Condition.Equal, "Bill"),
            new Field("PaymentMode", Condition.Equal, "Card")
        }, sent.Fields);
        Assert.Equal(2, viewModel.Count);
        Assert.Equal(250, viewModel.TotalItems);
        // 250 items sets the out-of-limits flag and 200 items in the next test does not, so the
        // export limit lies between these two totals.
        Assert.True(viewModel.ExportItemsOutOfLimits);
    }

    [Fact]
    public async Task Empty_filters_send_no_field_and_the_export_asks_for_every_row()
    {
        PaginateQuery sent = null;
        _billService.GetBillsAsync("PCF1", Arg.Do<PaginateQuery>(q => sent = q)).Returns(TestHelpers.Page(200, new BillModel()));
        var export = new ExportDataDto();
        // This stub only matches a query whose PageSize is int.MaxValue, so the same export
        // instance comes back only if the view model widens the page to every row.
        _billService.ExportBillsAsync("PCF1", ExportType.Csv, Arg.Is<PaginateQuery>(q => q.PageSize == int.MaxValue)).Returns(export);
        var viewModel = new BillsListViewModel(_userService, _billService);

        await viewModel.GetBillsAsync(10);
        Assert.Empty(sent.Fields);
        Assert.False(viewModel.ExportItemsOutOfLimits);

        await viewModel.GetBillsAsync(new PaginateQuery(10, 10, new(), new()));
        Assert.Equal(200, viewModel.TotalItems);
        Assert.Same(export, await viewModel.ExportBillsAsync(ExportType.Csv, new PaginateQuery(0, 10, new(), new())));
    }
}
