/*
 * Portal-wide contracts: navigation handlers registered per URL, modal dialogs, media queries,
 * downloads and news, with page routes kept as constants. RegisterToLocationChanging matches by
 * URL prefix unless another NavLinkMatch is given. UnregisterToLocationChanging removes a handler
 * by the same URL.
 */
using Discovery.BusinessLogic.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;

namespace Discovery.BusinessLogic.Services;

public interface INavigationService
{
    void RegisterToLocationChanging(string url, Func<LocationChangingEventArgs, Task> handler, NavLinkMatch match = NavLinkMatch.Prefix);
    void UnregisterToLocationChanging(string url);
}

public class LocationChangingEventArgs
{
    public bool StopPropagation { get; set; }
}

public interface IModalService
{
    Task<ModalResult> ShowModal(RenderFragment<IModalOptions> content, IModalOptions options);
}

public interface IModalOptions
{
}

public class ModalResult
{
    /// <summary>
    /// State is an object, so the caller casts it to whatever the modal content set.
    /// </summary>
    public object State { get; set; }
}

public interface IMediaQueriesService
{
    MediaQueries GetMediaQueries();
}

public class MediaQueries
{
    public bool IsMobile { get; set; }
}

public class Downloader
{
}

public interface INewsService
{
    /// <summary>
    /// count caps the items returned. The example's sample service builds four items and returns
    /// the first count of them.
    /// </summary>
    Task<IEnumerable<NewsModel>> GetLatestNewsExcerptAsync(int count);
}

public static class PageUrls
{
    public const string PersonalInformationsInfos = "/informations-personnelles";
    public const string UsersPersonalInformationsInfos = "/utilisateurs/informations-personnelles";
    public const string PreferencesCenter = "/centre-de-preferences";
    public const string UserProfile = "/profil-utilisateur";
    public const string BillAddress = "/adresse-de-facturation";
    /// <summary>
    /// A format string with one placeholder: string.Format with "ABC" gives
    /// "/console-saas/clients/ABC".
    /// </summary>
    public const string ExpertClientsListDetailClient = "/console-saas/clients/{0}";
}
