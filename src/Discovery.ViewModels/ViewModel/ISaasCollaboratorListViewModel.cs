/*
 * Types a list view model over SaasCollaboratorModel items, adding no members.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel;
public interface ISaasCollaboratorListViewModel : IViewModelList<SaasCollaboratorModel>
{
}
