/*
 * Types a list view model over UserModel items, adding no members.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel;
public interface IUsersListViewModel : IViewModelList<UserModel>
{
}
