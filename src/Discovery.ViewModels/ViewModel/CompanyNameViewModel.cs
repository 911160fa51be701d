/*
 * Holds the editable state for a company-name form: a contact update model, a company type, and
 * two keyed sets of browser files paired with downloaders, with the flagged properties raising
 * change notifications through SetProperty. CanSave allows saving only when a model is loaded and
 * the file rule in HasPendingChanges passes. OnSaveAsync passes the model to the company service
 * and turns any status other than 200 into an error result.
 */
using Discovery.BusinessLogic.Enumerations;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Microsoft.AspNetCore.Components.Forms;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;

public class CompanyNameViewModel : ViewModelBase<CompanyNameModel>, ICompanyNameViewModel
{
    #region Constants

    public const string ResourceQualifiedName = "Components.UserInformations.PersonalInformations.CompanyName";


    #endregion

    #region Members

    private readonly ITierService _tierService;
    private readonly ICompanyService _companyService;
    private readonly IModalService _modalService;
    private bool _isCustomerManagement;
    private ContactUpdateModel _contactUpdateModel;

    private Dictionary<string, (IBrowserFile file, Downloader download)> _oldFiles;
    
    private Dictionary<string, (IBrowserFile file, Downloader download)> _newestFiles;

    #endregion

    #region Constructors

    public CompanyNameViewModel(ITierService tierService, ICompanyService companyService, IModalService modalService)
    {
        _tierService = tierService;
        _modalService = modalService;
        _companyService = companyService;
    }

    #endregion

    #region Properties


    [RefreshParent]
    public bool IsCustomerManagement
    {
        get { return _isCustomerManagement; }
        set { SetProperty(ref _isCustomerManagement, value); }
    }

    [RefreshParent]
    public ContactUpdateModel ContactUpdateModel
    {
        get { return _contactUpdateModel; }
        set { SetProperty(ref _contactUpdateModel, value); }
    }

    public CompanyType CompanyType { get; set; }
    
    [RefreshParent]
    public Dictionary<string, (IBrowserFile file, Downloader download)> OldFiles
    {
        get => _oldFiles;
        set => SetProperty(ref _oldFiles, value);
    }

    [RefreshParent]
    public Dictionary<string, (IBrowserFile file, Downloader download)> NewestFiles
    {
        get => _newestFiles;
        set => SetProperty(ref _newestFiles, value);
    }

    #endregion

    #region Methods
    
    public override bool CanSave() => 
         Model != null && HasPendingChanges();


    /// <summary>
    /// Needs at least one newest file, and a company of type Particulier also needs an old file.
    /// For example, one newest file with type Particulier and no old files gives false, while the
    /// same files with any other type give true.
    /// </summary>
    private bool HasPendingChanges()
    {
        if (!NewestFiles.Any())
        {
            return false;
        }

        return CompanyType != CompanyType.Particulier || OldFiles.Any();
    }

    /// <summary>
    /// On a 200 status the same model object is returned; otherwise an ErrorReturn flagged with
    /// errors carries the status code in its message.
    /// </summary>
    public override async Task<object> OnSaveAsync(object model)
    {
        CompanyNameModel companyNameModel = model as CompanyNameModel;
        var status = await _companyService.UpdateCompanyName(companyNameModel);
        if (status != StatusCodes.Status200OK)
        {
            return new ErrorReturn() { HasErrors = true, ErrorMessage = $"Log : Status code {status}" };
        }
        return model;
    }

    #endregion
}
