/*
 * A news item as INewsService returns it: category, publication date, title, excerpt and links.
 */
namespace Discovery.BusinessLogic.Models;

public class NewsModel
{
    public string Category { get; set; }
    public DateTime PublicationDate { get; set; }
    public string Title { get; set; }
    public string ShortContent { get; set; }
    public List<NewsLink> Links { get; set; }
}

public class NewsLink
{
}
