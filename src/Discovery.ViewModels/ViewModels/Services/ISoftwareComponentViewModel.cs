/*
 * Types a list view model over SoftwareComponentModel items, adding no members.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel.Interface;
public interface ISoftwareComponentViewModel : IViewModelList<SoftwareComponentModel>
{
}
