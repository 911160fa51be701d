/*
 * Types a list view model of PreferencesCenterNodeModel items, adding no members.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel;
public interface IPreferencesCenterViewModel : IViewModelList<PreferencesCenterNodeModel>
{
}
