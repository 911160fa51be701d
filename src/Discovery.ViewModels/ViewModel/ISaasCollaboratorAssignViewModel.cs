/*
 * Lists DiscoverySaasCollabAccessDto transfer objects directly rather than a business-logic model.
 */
using Discovery.Dto.Saas;

namespace Discovery.ViewModels.ViewModel;
public interface ISaasCollaboratorAssignViewModel : IViewModelList<DiscoverySaasCollabAccessDto>
{
}
