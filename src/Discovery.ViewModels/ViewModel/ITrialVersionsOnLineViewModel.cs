/*
 * Types a list view model over TrialVersionsOnLineModel items, adding no members.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel;
public interface ITrialVersionsOnLineViewModel : IViewModelList<TrialVersionsOnLineModel>
{
}
