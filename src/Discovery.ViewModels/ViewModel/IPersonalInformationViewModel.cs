/*
 * Types a single-item view model over PersonalInformationModel, adding no members.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel;
public interface IPersonalInformationViewModel : IViewModel<PersonalInformationModel>
{
}
