/*
 * Joins a view model over UserModel with IWithFormViewModel, adding no members.
 */
using Discovery.BusinessLogic.Models;
using Discovery.ViewModels.Forms;

namespace Discovery.ViewModels.ViewModel;
public interface IUserProfileViewModel : IViewModel<UserModel>, IWithFormViewModel
{
}
