/*
 * Lists PreferencesCenterNodeModel items and also exposes a read-only company address.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel;
public interface IPreferencesCenterGroupViewModel : IViewModelList<PreferencesCenterNodeModel>
{
    /// <summary>
    /// Nullable, so callers must handle a group that has no company address.
    /// </summary>
    AddressModel? CompanyAddress { get; }
}
