using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel;

// The news widget as a view drives it: the list loads the latest news, each item is shown by a NewsViewModel.
var newsList = new NewsListViewModel(new SampleNewsService());
newsList.OnInitialized();
await newsList.OnInitializedAsync();

foreach (var news in newsList)
{
    var newsViewModel = new NewsViewModel { ParentViewModel = newsList };
    newsViewModel.SetModel(news);
    Console.WriteLine($"{newsViewModel.Title} : {newsViewModel.PublicationDateDisplay}");
}

/// <summary>
/// A news service of the example's own, in place of the portal's.
/// </summary>
internal class SampleNewsService : INewsService
{
    public Task<IEnumerable<NewsModel>> GetLatestNewsExcerptAsync(int count)
    {
        var now = DateTime.Now;
        var news = new[]
        {
            new NewsModel { Title = "Nouvelle version de la comptabilité", PublicationDate = now.AddMinutes(-1) },
            new NewsModel { Title = "Maintenance programmée", PublicationDate = now.AddMinutes(-42) },
            new NewsModel { Title = "Webinaire sur la facturation électronique", PublicationDate = now.AddHours(-5) },
            new NewsModel { Title = "Clôture de l'exercice", PublicationDate = now.AddDays(-3) }
        };
        return Task.FromResult(news.Take(count));
    }
}
