/*
 * Types a single-item view model over ManageSoftwareModel, adding no members.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel;
public interface IManageSoftwareViewModel : IViewModel<ManageSoftwareModel>
{
}
