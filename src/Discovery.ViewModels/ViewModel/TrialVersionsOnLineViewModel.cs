/*
 * Backs a paged grid of online trial versions for the current user's code, and the list of demo
 * articles the user can still start. The listing returned by the service may not yet show changes
 * made here, so successful creations and deletions are kept in _pendingModels. Each page load
 * reconciles that list against the returned rows, merges what is still pending into the displayed
 * collection and sorts it in memory. Deletions the server confirms give their articles back to the
 * available list, and pending creations take theirs away. OnInitializedAsync loads AllDemoArticles
 * before the available list, because restoring articles looks them up there.
 */
using Discovery.BusinessLogic.Extensions;
using Discovery.BusinessLogic.Helper;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.Dto.TrialVersions;
using Privivan.Authentification.Dtos;
using Privivan.Blazor.Components;
using Privivan.Common.Paginate;
using ZalnoMex.Blazor.MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Discovery.ViewModels.ViewModel
{
    public class TrialVersionsOnLineViewModel : ViewModelListBase<TrialVersionsOnLineModel>, ITrialVersionsOnLineViewModel
    {
        private readonly ITrialVersionsService _trialVersionsService;
        private readonly IUserService _userService;
        /// <summary>
        /// Locally created or deleted models whose effect the server listing may not reflect yet;
        /// it survives page loads and is trimmed only by IntersectPendingModels.
        /// </summary>
        private readonly List<TrialVersionsOnLineModel> _pendingModels = new();
        private int _totalItems;
        private List<SaasDemoArticleAvailableDto>? _availableDemoArticles;
        public int ItemsPerPage { get; set; } = 10;

        public TrialVersionsOnLineViewModel(IUserService userService, ITrialVersionsService trialVersionsService)
        {
            _userService = userService;
            _trialVersionsService = trialVersionsService;
        }

        /// <summary>
        /// The setter triggers a re-render so the pager picks up the new count.
        /// </summary>
        public int TotalItems
        {
            get => _totalItems;
            private set
            {
                _totalItems = value;
                StateHasChanged();
            }
        }
        public DateTime StartDateLocal { get; set; }
        public DateTime EndDateLocal { get; set; }
        public List<SaasDemoArticleDto> AllDemoArticles { get; set; }
        public List<SaasDemoArticleAvailableDto> AvailableDemoArticles
        {
            // Before the first load the getter hands out a new empty list instead of null, so
            // callers can enumerate it without a check.
            get => _availableDemoArticles ?? new();
            private set
            {
                _availableDemoArticles = value;
                StateHasChanged();
            }
        }
        public string? PreselectedArticleCodeAndShortName { get; set; }

        public override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await SetAllDemoArticlesAsync();
            await SetAvailableDemoArticlesAsync();
        }

        /// <summary>
        /// A null response returns null and leaves the current rows untouched; otherwise the
        /// collection is cleared, reconciled with pending models, merged, re-sorted and returned as
        /// itself.
        /// </summary>
        public async Task<IEnumerable<TrialVersionsOnLineModel>?> GetTrialVersionsOnLineAsync(int skip, int take, IReadOnlyDictionary<string, DataGridRemoteFilter> filter, string sortedColumn, SortDirection? sortDirection, List<Field> fields, CancellationToken cancellationToken)
        {
            var query = new PaginateQuery(skip, take, GetSortParameters(sortedColumn, sortDirection), fields);
            var paginatedResponse = await _trialVersionsService.GetTrialVersionsOnLineAsync(_userService.PcfCode, query);
            if (paginatedResponse is null)
                return null;

            Clear();
            //service api is not aware of "Saas Demo Trial Version" and "Offline attachment" so we have to filter out already loaded models with pending models
            var intersectedModels = IntersectPendingModels(paginatedResponse.Datas);

            UpdateAvailableDemoArticles(intersectedModels);

            // A server row is dropped when a pending model has the same folder and either of them
            // is deleting, and then every pending model is appended. Example: the server returns
            // folders A and B and A is pending deletion, giving B followed by the flagged A.
            var exceptLoadedModel = paginatedResponse.Datas.Except(_pendingModels, new DeletingModelEqualityComparer());
            var allLoadedModel = exceptLoadedModel.Concat(_pendingModels);

            //override default ordering for sorting by column datetime
            allLoadedModel = OrderFunc(allLoadedModel, sortedColumn, sortDirection);

            base.AddRange(allLoadedModel);
            // Uses the server count, so pending creations the server does not list yet are not
            // counted.
            TotalItems = paginatedResponse.TotalItems;
            return this;
        }

        /// <summary>
        /// A null direction means descending. Unknown columns keep the merged order: server rows
        /// first, then pending ones.
        /// </summary>
        private static IEnumerable<TrialVersionsOnLineModel> OrderFunc(IEnumerable<TrialVersionsOnLineModel> collection, string columnName, SortDirection? sortDirection)
        {
            sortDirection ??= SortDirection.Descending;
            switch (columnName)
            {
                case nameof(TrialVersionsOnLineModel.StartDateUtc):
                    return sortDirection is SortDirection.Ascending ? collection.OrderBy(o => o.StartDateUtc) : collection.OrderByDescending(o => o.StartDateUtc);
                case nameof(TrialVersionsOnLineModel.EndDateUtc):
                    return sortDirection is SortDirection.Ascending ? collection.OrderBy(o => o.EndDateUtc) : collection.OrderByDescending(o => o.EndDateUtc);
                case nameof(TrialVersionsOnLineModel.ApplicationName):
                    return sortDirection is SortDirection.Ascending ? collection.OrderBy(o => o.ApplicationName) : collection.OrderByDescending(o => o.ApplicationName);
                case nameof(TrialVersionsOnLineModel.FolderName):
                    return sortDirection is SortDirection.Ascending ? collection.OrderBy(o => o.FolderName) : collection.OrderByDescending(o => o.FolderName);
                default:
                    return collection;
            }
        }

        /// <summary>
        /// A null direction or Descending gives Descending, and Ascending gives Ascending. Any
        /// other value also falls back to Descending. The column name is passed through unchanged.
        /// </summary>
        private static List<SortParameter> GetSortParameters(string sortedColumn, SortDirection? componentSortDirection)
        {
            List<SortParameter> columnSortParameters = new List<SortParameter>();
            ListSortDirection datasSortDirection = componentSortDirection is null || componentSortDirection.Value is SortDirection.Descending ? ListSortDirection.Descending : componentSortDirection is SortDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
            columnSortParameters.Add(new SortParameter(sortedColumn, datasSortDirection));
            return columnSortParameters;
        }

        /// <summary>
        /// On success, a placeholder row dated now and ending in 30 days is queued with the prefix
        /// "PRIVIVAN " stripped from its name. Articles with the same short name, or with the same
        /// three-letter prefix but another country code, are removed from the available list.
        /// </summary>
        public async Task<bool> CreateTrialVersionsOnLineAsync(TrialVersionsOnLineCreateModel model, string countryCode)
        {
            var result = await _trialVersionsService.CreateTrialVersionsOnLineAsync(model);
            if(result)
            {
                var pendingCreationModel = new TrialVersionsOnLineModel { ApplicationName = model.ApplicationName.Replace("PRIVIVAN ",""), FolderName = model.FolderName, StartDateUtc = DateTime.UtcNow, EndDateUtc = DateTime.UtcNow.AddDays(30), IsCreating = true, ArticleShortName = model.ArticleShortName};
                _pendingModels.Add(pendingCreationModel);

                if (AvailableDemoArticles.RemoveAll(r => r.ShortName == model.ArticleShortName || (IsSameArticle(r.ShortName, model.ArticleShortName) && r.CountryCode != countryCode)) > 0)
                {
                    this.StateHasChanged();
                }
            }
            return result;
        }
        /// <summary>
        /// On success the row leaves the collection and comes back as a deleting pending model
        /// until a load no longer lists its folder.
        /// </summary>
        public async Task<bool> DeleteTrialVersionsOnLineAsync(TrialVersionsOnLineModel model)
        {
            var result = await _trialVersionsService.DeleteTrialVersionsOnLineAsync(model, _userService.AuthentifiedUser.Email!, _userService.AuthentifiedUser.PcfCode);
            if (result)
            {
                AddPendingDeletingModel(model);
            }
            return result;
        }
        /// <summary>
        /// Models are marked as deleting only if the whole batch call succeeds.
        /// </summary>
        public async Task<bool> DeleteTrialsVersionsOnLineAsync(IEnumerable<TrialVersionsOnLineModel> models)
        {
            var result = await _trialVersionsService.DeleteTrialVersionsOnLineAsync(models, _userService.AuthentifiedUser.Email!, _userService.AuthentifiedUser.PcfCode);
            if (result)
            {
                foreach (var model in models)
                {
                    AddPendingDeletingModel(model);
                }
            }
            return result;
        }

        /// <summary>
        /// The same instance is queued after being flagged, so the next load shows its deleting
        /// state.
        /// </summary>
        private void AddPendingDeletingModel(TrialVersionsOnLineModel model)
        {
            //we prefare to stay away from dependency injection UsefullListEqualityComparer inside a model like TrialVersionsOnLineModel so let's use the generic Remove here
            Remove(model);
            model.IsDeleting = true;
            _pendingModels.Add(model);
        }

        /// <summary>
        /// First pass: creating or attachment-pending entries whose folder now appears on the
        /// server are dropped, with one RemoveAll per server row. Second pass: walks backward so
        /// RemoveAt does not shift unvisited entries, and yields deleting entries whose folder the
        /// server no longer lists. Deleting entries that are still listed stay pending.
        /// </summary>
        private IEnumerable<TrialVersionsOnLineModel> IntersectPendingModels(IEnumerable<TrialVersionsOnLineModel> remoteLoadedModels)
        {
            foreach (var model in remoteLoadedModels)
            {
                _pendingModels.RemoveAll(r => (r.IsCreating || r.IsContactAttachmentPending) && r.FolderName == model.FolderName);
            }

            for (int i = _pendingModels.Count - 1; i >= 0; i--)
            {
                if (!_pendingModels[i].IsDeleting) continue;

                if (!remoteLoadedModels.Any(a => a.FolderName == _pendingModels[i].FolderName))
                {
                    var deletingModel = _pendingModels[i];
                    _pendingModels.RemoveAt(i);
                    yield return deletingModel;
                }
            }
            StateHasChanged();
        }
        private async Task SetAllDemoArticlesAsync()
        {
            AllDemoArticles = (await _trialVersionsService.GetSaasDemoArticleAsync()).ToList();
        }
        private async Task SetAvailableDemoArticlesAsync()
        {
            AvailableDemoArticles = (await _trialVersionsService.GetAvailableSaasDemoArticleAsync(_userService.PcfCode)).ToList();
            // The sort puts articles in the order defined by SaasDemoArticleAvailableComparer.
            AvailableDemoArticles.Sort(new SaasDemoArticleAvailableComparer());

        }

        /// <summary>
        /// Adds back the successfully deleted models to the list and removes the successfully created models
        /// </summary>
        /// <param name="successfullyDeletedModels"></param>
        public void UpdateAvailableDemoArticles(IEnumerable<TrialVersionsOnLineModel>? successfullyDeletedModels = null)
        {
            var articlesCount = AvailableDemoArticles.RemoveAll(article =>
                                                    _pendingModels.Where(pending => pending.IsCreating).Any(a => a.ArticleShortName == article.ShortName)
                                                    );

            if (successfullyDeletedModels is not null)
            {
                foreach (var model in successfullyDeletedModels)
                {
                    var availableArticle = AllDemoArticles.FirstOrDefault(f => f.ArtCode == model.ArticleCode);
                    if (availableArticle is not null)
                    {
                        AvailableDemoArticles.Add(new SaasDemoArticleAvailableDto
                        {
                            ArtCode = availableArticle.ArtCode,
                            Label = availableArticle.Label,
                            ShortName = availableArticle.ShortName
                        });
                        articlesCount++;
                    }
                }
            }
            if (articlesCount is not 0)
            {
                AvailableDemoArticles.Sort(new SaasDemoArticleAvailableComparer());
                StateHasChanged();
            }
        }

        /// <summary>
        /// Equal means same folder and at least one side deleting. Hashing on the folder alone
        /// stays consistent, because equal models always share a folder.
        /// </summary>
        private class DeletingModelEqualityComparer : IEqualityComparer<TrialVersionsOnLineModel>
        {
            public bool Equals(TrialVersionsOnLineModel? x, TrialVersionsOnLineModel? y)
            {
                return x?.FolderName == y?.FolderName && (x?.IsDeleting == true || y?.IsDeleting == true);
            }
            public int GetHashCode([DisallowNull] TrialVersionsOnLineModel obj)
            {
                return obj.FolderName.GetHashCode();
            }
        }
        private class SaasDemoArticleComparer : IComparer<SaasDemoArticleDto>
        {
            private static readonly List<string> ShortNameOrder = new List<string> { "BUI", "BPL", "ACE", "ACA", "ACC", "INV" };

            public int Compare(SaasDemoArticleDto? x, SaasDemoArticleDto? y)
            {
                //Order Comptability, responsability civil, gestion commerciale, paie, exploitation agricole, controller plus
                var xIndex = ShortNameOrder.IndexOf(x?.ShortName.Substring(0, 3));
                var yIndex = ShortNameOrder.IndexOf(y?.ShortName.Substring(0, 3));
                return xIndex <= yIndex ? 1 : -1;
            }
        }
        /// <summary>
        /// Orders by the position of the first three characters in ShortNameOrder; a prefix at
        /// index 2 sorts before one at index 5, and unlisted prefixes get -1 and come first.
        /// </summary>
        private class SaasDemoArticleAvailableComparer : IComparer<SaasDemoArticleAvailableDto>
        {
            private static readonly List<string> ShortNameOrder = new List<string> { "BUI", "BPL", "ACE", "ACA", "ACC", "INV" };

            public int Compare(SaasDemoArticleAvailableDto? x, SaasDemoArticleAvailableDto? y)
            {
                //Order Comptability, responsability civil, gestion commerciale, paie, exploitation agricole, controller plus
                var xIndex = ShortNameOrder.IndexOf(x?.ShortName.Substring(0, 3));
                var yIndex = ShortNameOrder.IndexOf(y?.ShortName.Substring(0, 3));
                return xIndex.CompareTo(yIndex);
            }
        }

        /// <summary>
        /// Example: "ABC12" and "ABCX" share a prefix and match; "AB" or null fails the length
        /// guard and returns false.
        /// </summary>
        internal static bool IsSameArticle(string? shortNameA, string? shortNameB)
        {
            //varies between 3 first characters like BUI, ACE...
            if ((shortNameA?.Length ?? 0) < 3 || (shortNameB?.Length ?? 0) < 3)
                return false;
            return shortNameA!.Substring(0, 3) == shortNameB!.Substring(0, 3);
        }
    }
}
