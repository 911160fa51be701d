using Discovery.ViewModels.Forms;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using Privivan.Common.Paginate;

// EditContextExtensions keeps its validators in static, unsynchronized dictionaries.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Discovery.ViewModels.Tests;

internal static class TestHelpers
{
    /// <summary>
    /// totalItems is set apart from items, but the tests here pass the item count so the page looks
    /// complete.
    /// </summary>
    public static PaginatedResponse<T> Page<T>(int totalItems, params T[] items)
        => new() { Datas = items, TotalItems = totalItems };

    /// <summary>Hands the form its EditContext with data-annotations validation on, as a view's DataAnnotationsValidator does.</summary>
    public static EditContext GiveEditContext(IWithFormViewModel viewModel)
    {
        var editContext = new EditContext(viewModel);
        editContext.EnableDataAnnotationsValidation(new ServiceCollection().BuildServiceProvider());
        // The view models read this EditContext, so tests call this before OnInitializedAsync.
        viewModel.EditContext = editContext;
        return editContext;
    }
}
