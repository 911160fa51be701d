/*
 * Types a single-item view model over CollabDetailsModel, adding no members of its own.
 */
using Discovery.BusinessLogic.Models.ConsoleSaas.CollabDetails;

namespace Discovery.ViewModels.ViewModel;
public interface ICollabFolderAssignViewModel : IViewModel<CollabDetailsModel>
{
}
