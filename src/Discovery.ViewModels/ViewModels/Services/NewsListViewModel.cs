/*
 * Gives the news list its items by overriding the list base's bulk-create hook: it asks the news
 * service for the six latest news excerpts and returns them as plain objects.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel.Interface;
using ZalnoMex.Blazor.MVVM;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Discovery.ViewModels.ViewModel;

public class NewsListViewModel : ViewModelListBase<NewsModel>, INewsListViewModel
{
    private readonly INewsService _newsService;

    public NewsListViewModel(INewsService newsService)
    {
        _newsService = newsService;
    }

    public override async Task<IEnumerable<object>> OnCreateManyAsync()
    {
        return await _newsService.GetLatestNewsExcerptAsync(6);
    }
}
