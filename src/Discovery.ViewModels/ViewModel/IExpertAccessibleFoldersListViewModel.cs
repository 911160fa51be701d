/*
 * Types a list view model over SaasFolderModel items, adding no members.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel;
public interface IExpertAccessibleFoldersListViewModel : IViewModelList<SaasFolderModel>
{
}
