/*
 * Backs a form for associating a RevendeurModel from a firm name, first name, last name and email,
 * with each rule enforced by localized validation attributes. Saving passes the model to
 * IConsoleSaasService.AssociateRvd. Only a 200 status raises RvdAssociationSent and returns the
 * model; any other status returns an ErrorReturn. OnCancel raises CancelAssociation. CanSave
 * requires a Model and at least one of the four fields to differ from it.
 */
using System;
using System.Threading.Tasks;
using Discovery.BusinessLogic.Attributes;
using Discovery.BusinessLogic.Extensions;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.Forms;

namespace Discovery.ViewModels.ViewModel;

public class ClientRvdAssociationViewModel : WithFormViewModelBase<RevendeurModel>, IClientRvdAssociationViewModel
{
    /// <summary>
    /// Resource key shared by every validation attribute in this class to look up its localized
    /// message.
    /// </summary>
    private const string ClientResourceQualifiedName = $"Components.ConsoleSaas.ClientRvdAssociation.ClientRvdAssociation";

    private readonly IConsoleSaasService _consoleSaasService;

    private string? _firstName;
    /// <summary>
    /// The regex accepts ASCII and accented Latin letters, apostrophes, whitespace and hyphens; its
    /// * quantifier also matches an empty string, so emptiness is caught only by LocalizedRequired.
    /// </summary>
    [LocalizedRequired("FieldFirstNameMandatory", ClientResourceQualifiedName)]
    [LocalizedMaxLength("FieldFirstNameTooLong", ClientResourceQualifiedName, 40)]
    [LocalizedRegex("^[a-zA-Z'\\s\\-àáâãäåçèéêëìíîïðòóôõöùúûüýÿÀÁÂÃÄÅÇÈÉÊËÌÍÎÏÐÒÓÔÕÖÙÚÛÜÝŸ]*$", "FieldFirstNameWrongChars", ClientResourceQualifiedName)]
    public string FirstName
    {
        get => _firstName;
        set => SetProperty(ref _firstName, value);
    }

    private string? _lastName;
    [LocalizedRequired("FieldLastNameMandatory", ClientResourceQualifiedName)]
    [LocalizedMaxLength("FieldLastNameTooLong", ClientResourceQualifiedName, 40)]
    [LocalizedRegex("^[a-zA-Z'\\s\\-àáâãäåçèéêëìíîïðòóôõöùúûüýÿÀÁÂÃÄÅÇÈÉÊËÌÍÎÏÐÒÓÔÕÖÙÚÛÜÝŸ]*$", "FieldLastNameWrongChars", ClientResourceQualifiedName)]
    public string LastName
    {
        get => _lastName;
        set => SetProperty(ref _lastName, value);
    }

    private string _email;
    [LocalizedRequired("FieldEmailMandatory", ClientResourceQualifiedName)]
    [LocalizedEmail("FieldEmailInvalid", ClientResourceQualifiedName)]
    public string Email
    {
        get => _email;
        set => SetProperty(ref _email, value);
    }

    private string _firmName;
    [LocalizedRequired("FieldFirmNameMandatory", ClientResourceQualifiedName)]
    public string FirmName
    {
        get => _firmName;
        set => SetProperty(ref _firmName, value);
    }

    public event Func<RevendeurModel, Task> RvdAssociationSent;
    public event Func<Task> CancelAssociation;

    public ClientRvdAssociationViewModel(IConsoleSaasService consoleSaasService)
    {
        _consoleSaasService = consoleSaasService;
    }

    public async Task OnCancel()
    {
        await CancelAssociation.InvokeAsync();
    }

    /// <summary>
    /// Only the four form fields are cleared and Model is left as is, so HasPendingChanges then
    /// compares nulls against the Model's values.
    /// </summary>
    public void Reset()
    {
        FirmName = null;
        FirstName = null;
        LastName = null;
        Email = null;
    }

    public override bool CanSave()
    {
        return Model != null
               && HasPendingChanges();
    }

    /// <summary>
    /// The `as` cast means an argument that is not a RevendeurModel reaches AssociateRvd as null.
    /// </summary>
    public override async Task<object> OnSaveAsync(object model)
    {
        var rvd = model as RevendeurModel;
        var retourCode = await _consoleSaasService.AssociateRvd(rvd);
        // Only 200 counts as success; for example a 204 from the service still returns the
        // ErrorReturn.
        if (retourCode != StatusCodes.Status200OK)
        {
            return new ErrorReturn() { HasErrors = true, ErrorMessage = "Erreur à définir" };
        }
        // The listener runs after a successful association and before the model is returned to the
        // caller.
        await RvdAssociationSent.InvokeAsync(rvd);
        return rvd;
    }

    /// <summary>
    /// Ordinary string inequality: for example Model.FirmName "Acme" against FirmName "Acme", with
    /// the other three fields also equal, gives false. A null against "" counts as a change.
    /// </summary>
    private bool HasPendingChanges()
    {
        return Model.FirmName != FirmName
               || Model.FirstName != FirstName
               || Model.LastName != LastName
               || Model.Email != Email;
    }

}
