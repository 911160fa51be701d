/*
 * Another FolderDetailsModel view model contract, distinct from the collaborator-assign one so
 * each can be resolved separately.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel;
public interface IFolderDetailsViewModel : IViewModel<FolderDetailsModel>
{
}
