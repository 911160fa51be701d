/*
 * Loads the six latest news into NewsListViewModel and checks the French age text shown for each
 * item.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel;

namespace Discovery.ViewModels.Tests;

public class NewsViewModelTests
{
    [Fact]
    public async Task The_six_latest_news_are_listed_with_their_age_in_minutes_hours_or_days()
    {
        var newsService = Substitute.For<INewsService>();
        // Ages of 1.5 minutes, 5.5 hours and 3.5 days show that each display rounds down to whole
        // units.
        var news = new[] { 90, 19800, 302400 }.Select(s => new NewsModel { PublicationDate = DateTime.Now.AddSeconds(-s) }).ToArray();
        newsService.GetLatestNewsExcerptAsync(6).Returns(news);
        var list = new NewsListViewModel(newsService);
        await list.OnInitializedAsync();

        var ages = list.Select(model =>
        {
            var vm = new NewsViewModel();
            vm.SetModel(model);
            return vm.PublicationDateDisplay;
        });

        Assert.Equal(new[] { "Il y a 1 minute", "Il y a 5 heures", "Il y a 3 jours" }, ages);
    }
}
