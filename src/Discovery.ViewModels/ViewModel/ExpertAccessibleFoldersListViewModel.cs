/*
 * Serves a paged list of folders the current expert can access and deletes folders in batches. Get
 * combines the tier's PcfCode and the current user's email with the page query. DeleteFolders
 * turns the service status into a bool, and GetProcessFoldersId returns the ids of folders whose
 * deletion is still in progress. IsClientMixte is read from the tier service on every access.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Privivan.Common.Paginate;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Discovery.BusinessLogic.Services.Saas;
using Discovery.Dto.Saas;

namespace Discovery.ViewModels.ViewModel
{
    public class ExpertAccessibleFoldersListViewModel : ViewModelListBase<SaasFolderModel>, IExpertAccessibleFoldersListViewModel
    {
        private readonly ISaasFolderService _saasFolderService;
        private readonly ITierService _tierService;
        private readonly IUserService _userService;

        public ExpertAccessibleFoldersListViewModel(ISaasFolderService saasFolderService,
                                                    ITierService tierService,
                                                    IUserService userService)
        {
            _saasFolderService = saasFolderService;
            _tierService = tierService;
            _userService = userService;
        }

        public bool IsClientMixte => _tierService.SaasTierType.IsMixedSaasClient();

        /// <summary>
        /// True only when the service answers 204; for example a 200 or a 500 both give false. The
        /// ids array is passed through as is.
        /// </summary>
        public async Task<bool> DeleteFolders(int[] ids)
        {
            bool ok = true;
            var retourCodeFolder = await _saasFolderService.DeleteFolders(ids);
            
            if (retourCodeFolder != StatusCodes.Status204NoContent)
            {
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// PcfCode and CurrentUser.Email are read again on each call, so a change of user or tier
        /// affects the next page request.
        /// </summary>
        public async Task<PaginatedResponse<SaasFolderModel>> Get(PaginateQuery paginateQuery, CancellationToken cancellationToken = default)
        {
            return await _saasFolderService.ExpertAccessibleFolders(_tierService.PcfCode, _userService.CurrentUser.Email,
                                                                    paginateQuery, cancellationToken);
        }

        public async Task<IEnumerable<int>> GetProcessFoldersId()
        {
            //retourne les dossiers en cours de suppression
            return await _saasFolderService.GetProcessingDeleteFolderIds();
        }
    }
}
