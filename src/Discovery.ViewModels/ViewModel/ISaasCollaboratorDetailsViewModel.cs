/*
 * Types a single-item view model over SaasCollaboratorDetailsModel, adding no members.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel;
public interface ISaasCollaboratorDetailsViewModel : IViewModel<SaasCollaboratorDetailsModel>
{
}
