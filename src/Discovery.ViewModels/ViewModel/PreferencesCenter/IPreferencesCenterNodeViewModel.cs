/*
 * Types a view model over one PreferencesCenterNodeModel, the item type the group lists.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel;
public interface IPreferencesCenterNodeViewModel : IViewModel<PreferencesCenterNodeModel>
{
}
