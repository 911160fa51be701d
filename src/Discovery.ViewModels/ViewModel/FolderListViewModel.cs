/*
 * Pages folders from the folder service and deletes folders by id. A deletion counts as a success
 * only when the service answers 204 No Content.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.Saas;
using Privivan.Common.Paginate;

namespace Discovery.ViewModels.ViewModel
{
    
    public class FolderListViewModel : ViewModelListBase<SaasFolderModel>, IFolderListViewModel
    {
        private readonly ISaasFolderService _saasFolderService;

        public FolderListViewModel(ISaasFolderService saasFolderService)
        {
            _saasFolderService = saasFolderService;
        }

        public async Task<PaginatedResponse<SaasFolderModel>> Get(PaginateQuery paginateQuery,
            CancellationToken cancellationToken = default)
        {

            return await _saasFolderService.GetFoldersByPcfCode(paginateQuery, cancellationToken);
        }

        /// <summary>
        /// Returns true only for a 204 status; any other code, including 200, counts as failure.
        /// </summary>
        public async Task<bool> DeleteFolders(int[] ids)
        {
            var ok = true;
            var ret = await _saasFolderService.DeleteFolders(ids);
            if (ret != StatusCodes.Status204NoContent) ok = false;
            return ok;
        }

        public override async Task<object> OnDeleteManyAsync(IEnumerable<object> models)
        {
            var ok = true;
            // A null or empty selection returns false without calling the service.
            if (models == null || !models.Any()) return false;
            // Every selected item must be a SaasFolderModel, otherwise the cast throws.
            var ids = models.Cast<SaasFolderModel>().Select(s => s.FolderId).ToArray();
            
            var ret = await _saasFolderService.DeleteFolders(ids);
            if (ret != StatusCodes.Status204NoContent) ok = false;
            // Success returns a boxed true, while failure returns an ErrorReturn with HasErrors
            // set instead of false, so callers must check the returned type.
            return !ok ? new ErrorReturn() { HasErrors = true, ErrorMessage = "Erreur à définir" } : ok;
        }

        /// <summary>
        /// Ids of folders whose deletion the folder service reports as still in progress.
        /// </summary>
        public async Task<IEnumerable<int>> GetProcessFoldersId()
        {
            return await _saasFolderService.GetProcessingDeleteFolderIds();
        }
    }
}
