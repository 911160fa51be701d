/*
 * Types a single-item view model over PasswordModel, adding no members.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel.UpdateViewModel;
public interface IPasswordViewModel : IViewModel<PasswordModel>
{
}
