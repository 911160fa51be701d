using Discovery.BusinessLogic.Models;
using Discovery.ViewModels.ViewModel.Interface;
using SwiiT.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;

public class TrialVersionsLicenceViewModel : ViewModelListBase<TrialVersionsLicenceModel>, ITrialVersionsLicenceViewModel
{
    public TrialVersionsLicenceViewModel() : base() { }
}
