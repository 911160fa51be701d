/*
 * Drives a folder-creation form. The caller sets PcfCode and the IsClientCreationFolder, IsRvd and
 * IsExpert flags, then OnCreateAsync picks a licence query from those flags. It caches the
 * returned DTOs in discoveryWwwLicenceDtos and fills licences, which maps licence number text to
 * article label. SetArtShortName and OnSaveAsync both parse a chosen licence number and look it up
 * in that cache, so they depend on OnCreateAsync having run first. Saving calls CreateFolder with
 * PcfCode and the licence's article code, and only a 204 raises CreateFolderSent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Discovery.BusinessLogic.Attributes;
using Discovery.BusinessLogic.Enumerations;
using Discovery.BusinessLogic.Extensions;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.Saas;
using Discovery.Dto.Www;
using Discovery.ViewModels.Forms;
using Microsoft.AspNetCore.Components.Forms;

namespace Discovery.ViewModels.ViewModel;

public class CreateFolderViewModel : WithFormViewModelBase<CreateFolderModel>, ICreateFolderViewModel
{
    private const string ClientResourceQualifiedName = $"Components.ConsoleSaas.CreateFolder.CreateFolder";

    private readonly ISaasFolderService _saasFolderService;
    private readonly ISaasLicenceService _saasLicenceService;
    /// <summary>
    /// Null until OnCreateAsync assigns it; read by OnSaveAsync and SetArtShortName.
    /// </summary>
    private IEnumerable<DiscoveryWwwLicenceDto> discoveryWwwLicenceDtos;

    public event Func<CreateFolderModel, Task> CreateFolderSent;
    public event Func<Task> CancelFolderCreation;

    private string _folderName;
    [LocalizedRequired("FieldFolderNameMandatory", ClientResourceQualifiedName)]
    [LocalizedMaxLength("FieldFolderTooLong", ClientResourceQualifiedName, 60)]
    [LocalizedMinLength("FieldFolderTooShort", ClientResourceQualifiedName, 3)]
    [LocalizedRegex("^(?=.*[A-Za-z0-9].*[A-Za-z0-9].*[A-Za-z0-9])[-_' A-Za-z0-9]{1,60}$", "FieldFolderNameWrongChars", ClientResourceQualifiedName)]
    public string FolderName
    {
        get => _folderName;
        set => SetProperty(ref _folderName, value);
    }
    private string _folderNameOld;
    /// <summary>
    /// Stricter rules than FolderName: ASCII letters and digits only, between 3 and 20 characters.
    /// </summary>
    [LocalizedRequired("FieldFolderNameMandatory", ClientResourceQualifiedName)]
    [LocalizedMaxLength("FieldFolderTooLong", ClientResourceQualifiedName, 20)]
    [LocalizedMinLength("FieldFolderTooShort", ClientResourceQualifiedName, 3)]
    [LocalizedRegex("^[a-zA-Z0-9]*$", "FieldFolderNameWrongChars", ClientResourceQualifiedName)]
    public string FolderNameOld
    { 
        get => _folderNameOld; 
        set => SetProperty(ref _folderNameOld, value); 
    }
    public string PcfCode
    {
        get => _pcfCode;
        set => SetProperty(ref _pcfCode, value);
    }
    public string LicenceNumber 
    { 
        get => _licenceNumber;
        set => SetProperty(ref _licenceNumber, value);
    }
    /// <summary>
    /// Explicit interface implementation, reachable only through an IWithFormViewModel reference,
    /// which is why OnAfterRender casts this.
    /// </summary>
    EditContext IWithFormViewModel.EditContext { get; set; }

    public Dictionary<string, string> licences { get; set; }
    public string SelectedArtShortName { get; set; }
    public bool IsExpert { get; set; }
    public bool IsRvd { get; set; }
    public bool IsClientCreationFolder { get; set; }
    /// <summary>
    /// Starts true and nothing in this class changes it.
    /// </summary>
    public bool IsLicenceNotAvailable { get; set; } = true;

    private string _pcfCode;

    private string _licenceNumber;

    public CreateFolderViewModel(ISaasFolderService saasFolderService,
                                 ISaasLicenceService saasLicenceService)
    {
        _saasFolderService = saasFolderService;
        _saasLicenceService = saasLicenceService;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
    }

    public override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Throws on the first render when the view has not supplied an EditContext; later renders skip
    /// the check.
    /// </summary>
    public override void OnAfterRender(bool firstRender)
    {
        if (firstRender && ((IWithFormViewModel)this).EditContext == null)
        {
            throw new InvalidOperationException($"Vous devez fournir une valeur à la propriété '{nameof(IWithFormViewModel.EditContext)}'." +
                $"Propager le '{typeof(EditContext)}' associé à la vue.");
        }
        base.OnAfterRender(firstRender);
    }

    public override bool CanSave()
    {
        return Model != null
               && HasPendingChanges();
    }

    public override async Task<object> OnCreateAsync()
    {
        // A new dictionary is built on each call so entries from an earlier call do not remain.
        // Dictionary.Add throws ArgumentException if two DTOs share a LicenceNumero.
        licences = new Dictionary<string, string>();
        // Client creation with IsRvd uses the Rvd query, and client creation without it uses
        // Prescripteur when IsExpert and Client otherwise. Any non-client creation uses Client
        // whatever the other flags say.
        if (IsClientCreationFolder)
        {
            if (IsRvd)
            {
                discoveryWwwLicenceDtos = await _saasLicenceService.GetRvdClientLicencesByPcfCode(PcfCode);
            }
            else
            {
                discoveryWwwLicenceDtos = await _saasLicenceService.GetLicencesByPcfCode(PcfCode,
                                                                                    IsExpert
                                                                                        ? FolderManagementType.Prescripteur.Value
                                                                                        : FolderManagementType.Client.Value);
            }
        }
        else
        {
            discoveryWwwLicenceDtos = await _saasLicenceService.GetLicencesByPcfCode(PcfCode,
                                                                                 FolderManagementType.Client.Value);
        }

        foreach (var l in discoveryWwwLicenceDtos)
        {
            licences.Add(l.LicenceNumero.ToString(), l.ArticleLabel);
        }
        // "None" marks that no licence is selected; SetArtShortName uses the same value for empty
        // input.
        SelectedArtShortName = "None";
        return await Task.FromResult(new CreateFolderModel { LicenceNumber = string.Empty, FolderName = string.Empty });
    }

    public override async Task<object> OnSaveAsync(object model)
    {

        var folder = model as CreateFolderModel;
        // LicenceNumber is parsed with int.Parse, and the first cached DTO with that number
        // supplies the ArticleCode.
        var artId = discoveryWwwLicenceDtos.FirstOrDefault(l => l.LicenceNumero == int.Parse(folder.LicenceNumber)).ArticleCode;
        if (string.IsNullOrEmpty(artId))
        {
            // In this case the result object is the integer 400 status itself rather than an
            // ErrorReturn.
            return StatusCodes.Status400BadRequest;
        }
        var createFolderCode = await _saasFolderService.CreateFolder(folder, PcfCode, artId);
        // Here success is 204, not the 200 expected by the association forms.
        if (createFolderCode != StatusCodes.Status204NoContent)
        {
            return new ErrorReturn() { HasErrors = true, ErrorMessage = "Erreur à définir" };
        }
        await CreateFolderSent.InvokeAsync(folder);
        return folder;
    }

    /// <summary>
    /// Only FolderName is cleared; LicenceNumber, PcfCode and the flags keep their values.
    /// </summary>
    public void Reset()
    {
        FolderName = null;
    }

    public async Task OnCancel()
    {
        await CancelFolderCreation.InvokeAsync();
    }

    private bool HasPendingChanges()
    {
        // Only the licence number and folder name take part in change detection.
        return Model.LicenceNumber != LicenceNumber
               || Model.FolderName != FolderName;
    }

    /// <summary>
    /// For example "123" selects the first cached DTO whose LicenceNumero is 123 and takes its
    /// ArtShortName.
    /// </summary>
    public void SetArtShortName(string licNumber)
    {
        if (string.IsNullOrEmpty(licNumber))
        {
            SelectedArtShortName = "None";
        }
        else
        {
            SelectedArtShortName = discoveryWwwLicenceDtos.Where(l => l.LicenceNumero == int.Parse(licNumber)).FirstOrDefault().ArtShortName;
        }
    }
}
