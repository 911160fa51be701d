/*
 * Types a single-item view model over FolderDetailsModel, adding no members.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel;
public interface IFolderCollabAssignViewModel : IViewModel<FolderDetailsModel>
{
}
