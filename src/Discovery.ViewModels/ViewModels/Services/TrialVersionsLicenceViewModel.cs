/*
 * A list view model over trial-version licence models that adds nothing to its base class.
 */
using Discovery.BusinessLogic.Models;
using Discovery.ViewModels.ViewModel.Interface;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;

public class TrialVersionsLicenceViewModel : ViewModelListBase<TrialVersionsLicenceModel>, ITrialVersionsLicenceViewModel
{
    public TrialVersionsLicenceViewModel() : base() { }
}
