/*
 * Loads the SaaS collaborator access list together with the maximum collaborator count. It
 * forwards add/remove contact requests to ISaasUserService, then raises UserManaged so the host
 * can close the modal.
 */
using Discovery.BusinessLogic.Services.Saas;
using Discovery.Dto.Saas;

namespace Discovery.ViewModels.ViewModel
{
    public class SaasCollaboratorAssignViewModel : ViewModelListBase<DiscoverySaasCollabAccessDto>, ISaasCollaboratorAssignViewModel
    {
        private readonly ISaasUserService _saasUserService;
        
        public SaasCollaboratorAssignViewModel(ISaasUserService saasUserService)
        {
            _saasUserService = saasUserService;
        }

        /// <summary>
        /// Filled by OnCreateManyAsync before the list is fetched.
        /// </summary>
        public int maxSaasCollab { get; set; }

        /// <summary>
        /// Closes the modal after the service call completes, whatever the call returns, and then
        /// passes the result back.
        /// </summary>
        public async Task<bool> AddRemovePreContactFromSaasCollab(DiscoveryAddRemoveSaasCollabContactsDto contacts)
        {
            var result = await _saasUserService.AddRemovePreContactFromSaasCollab(contacts);
            await CloseModal();
            return result ;
        }

        public async Task CloseModal()
        {
            // Invokes UserManaged directly, so at least one handler must be subscribed or the call
            // throws.
            await UserManaged.Invoke();
        }

        public event Func<Task> UserManaged;

        public event Func<Task> CancelUserManaged;

        /// <summary>
        /// Loads the cap first and the list second, so maxSaasCollab is set by the time the list is
        /// returned.
        /// </summary>
        public override async Task<IEnumerable<object>> OnCreateManyAsync()
        {
            maxSaasCollab = await _saasUserService.GetSaasCollabMaxNumbers();
            return await _saasUserService.GetSaasCollabList();
        }
    }
}
