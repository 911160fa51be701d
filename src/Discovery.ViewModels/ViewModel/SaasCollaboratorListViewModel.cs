/*
 * Feeds a remote-paged data grid with the collaborators under the current user's PcfCode. Each
 * grid request is turned into a PaginateQuery and sent to the user service, and the returned page
 * and total are kept on the view model. Setting TotalItems triggers a re-render. A separate check
 * reports whether any SaaS collaborator exists.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.Saas;
using Privivan.Blazor.Components;
using Privivan.Common.Paginate;

namespace Discovery.ViewModels.ViewModel
{
    
    public class SaasCollaboratorListViewModel : ViewModelListBase<SaasCollaboratorModel>, ISaasCollaboratorListViewModel
    {
        private readonly ISaasUserService _saasUserService;
        private readonly IUserService _userService;
        private readonly ITierService _tierService;
        private readonly IContactService _contactService;

        /// <summary>
        /// Page size defaults to 10 items.
        /// </summary>
        public int ItemsPerPage { get; set; } = 10;

        public SaasCollaboratorListViewModel(ISaasUserService saasUserService, IUserService userService, ITierService tierService, IContactService contactService)
        {
            _saasUserService = saasUserService;        
            _userService = userService;
            _tierService = tierService;
            _contactService = contactService;
            UserTiersType = _tierService.SaasTierType;
        }
        
        public IEnumerable<SaasCollaboratorModel> SaasCollaborator { get; private set; }

        public int _totalItems;

        /// <summary>
        /// Setting the total calls StateHasChanged, so bound views redraw with the new count after
        /// each page load.
        /// </summary>
        public int TotalItems
        {
            get { return _totalItems; }
            private set
            {
                _totalItems = value;
                StateHasChanged();
            }
        }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public int AssignedFolderCount { get; set; }

        public SaasTierType UserTiersType { get; set; }

        public async Task<PaginatedResponse<SaasCollaboratorModel>> GetSaasCollaborator(int skip,
            int take, IReadOnlyDictionary<string, DataGridRemoteFilter> filter,
            string sortedColumn, SortDirection? sortDirection, List<Field> fields,
            CancellationToken cancellationToken)
        {
            // Skip and take come straight from the grid, and sorting is reduced to a single column
            // through GetSortParameters.
            var paginateQuery = new PaginateQuery(skip, take, GetSortParameters(sortedColumn, sortDirection), fields);
            // The PcfCode comes from the user service on every request, not from a value cached at
            // construction.
            var result = await _saasUserService.GetSaasCollaboratorModelByPcfCode(_userService.PcfCode, paginateQuery,
                cancellationToken);
            // Each request replaces the previous page and total.
            SaasCollaborator = result.Datas;
            TotalItems = result.TotalItems;
            return result;
        }

        public async Task<bool> HasAnySaasUser()
        {
            var (status, hasAnySaasCollab) = await _contactService.HasAnySaasCollaborator();
            // A non-200 status is reported as false, the same as having no collaborators.
            return status == StatusCodes.Status200OK && hasAnySaasCollab;
        }
        
        private static List<SortParameter> GetSortParameters(string sortedColumn,
            SortDirection? componentSortDirection)
        {
            // Only an explicit Ascending sorts ascending. A null direction, Descending or any
            // other enum value gives Descending.
            var sortDirection = (!componentSortDirection.HasValue || componentSortDirection.Value == SortDirection.Descending)
                ? System.ComponentModel.ListSortDirection.Descending
                : componentSortDirection == SortDirection.Ascending
                    ? System.ComponentModel.ListSortDirection.Ascending
                    : System.ComponentModel.ListSortDirection.Descending;

            // Always a single sort entry, even when sortedColumn is null or empty.
            return new List<SortParameter>() { new SortParameter(sortedColumn, sortDirection) };
        }

    }
}
