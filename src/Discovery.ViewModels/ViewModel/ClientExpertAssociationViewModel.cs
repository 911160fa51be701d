/*
 * Backs a form for associating an expert, where four validated properties hold the entered first
 * name, last name, email and firm name. The view must hand over its EditContext before the first
 * render completes, or OnAfterRender throws. Saving is allowed only when a model exists and at
 * least one field differs from it. A save sends the model to the console service and, on success,
 * passes the expert to the ExpertAssociationSent handlers, while OnCancel raises
 * CancelAssociation.
 */
using Discovery.BusinessLogic.Attributes;
using Discovery.BusinessLogic.Extensions;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.Forms;
using Microsoft.AspNetCore.Components.Forms;

namespace Discovery.ViewModels.ViewModel;

public class ClientExpertAssociationViewModel : WithFormViewModelBase<ExpertModel>, IClientExpertAssociationViewModel
{
    /// <summary>
    /// Resource name passed with every validation attribute, so all error messages come from the
    /// same client resource.
    /// </summary>
    private const string ClientResourceQualifiedName = "Components.ConsoleSaas.ClientExpertAssociation.ClientExpertAssociation";
  
    private readonly ITierService _tierService;
    private readonly IConsoleSaasService _consoleSaasService;
    public event Func<ExpertModel, Task> ExpertAssociationSent;
    public event Func<Task> CancelAssociation;
    private string _firstName;
    private string _lastName;
    private string _email;
    private string _firmName;

    EditContext IWithFormViewModel.EditContext { get; set; }
    
    /// <summary>
    /// At most 40 characters, and the pattern allows only ASCII letters, accented Latin letters,
    /// apostrophes, whitespace and hyphens; because of its trailing star the pattern alone also
    /// accepts an empty string.
    /// </summary>
    [LocalizedRequired(resourceKey: "FieldFirstNameMandatory", resourceQualifiedName: ClientResourceQualifiedName)]
    [LocalizedMaxLength(resourceKey: "FieldFirstNameTooLong", resourceQualifiedName: ClientResourceQualifiedName, 40)]
    [LocalizedRegex(@"^[a-zA-Z'\s\-àáâãäåçèéêëìíîïðòóôõöùúûüýÿÀÁÂÃÄÅÇÈÉÊËÌÍÎÏÐÒÓÔÕÖÙÚÛÜÝŸ]*$", resourceKey: "FieldFirstNameWrongChars", resourceQualifiedName: ClientResourceQualifiedName)]
    public string FirstName
    {
        get => _firstName;
        set => SetProperty(ref _firstName, value);
    }
    
    /// <summary>
    /// Same three rules as FirstName, with the last-name message keys.
    /// </summary>
    [LocalizedRequired(resourceKey: "FieldLastNameMandatory", resourceQualifiedName: ClientResourceQualifiedName)]
    [LocalizedMaxLength(resourceKey: "FieldLastNameTooLong", resourceQualifiedName: ClientResourceQualifiedName, 40)]
    [LocalizedRegex(@"^[a-zA-Z'\s\-àáâãäåçèéêëìíîïðòóôõöùúûüýÿÀÁÂÃÄÅÇÈÉÊËÌÍÎÏÐÒÓÔÕÖÙÚÛÜÝŸ]*$", resourceKey: "FieldLastNameWrongChars", resourceQualifiedName: ClientResourceQualifiedName)]
    public string LastName
    {
        get => _lastName;
        set => SetProperty(ref _lastName, value);
    }
    
    [LocalizedRequired(resourceKey: "FieldEmailMandatory", resourceQualifiedName: ClientResourceQualifiedName)]
    [LocalizedEmail(resourceKey: "FieldEmailInvalid", resourceQualifiedName: ClientResourceQualifiedName)]
    public string Email
    {
        get => _email;
        set => SetProperty(ref _email, value);
    }
    
    [LocalizedRequired(resourceKey: "FieldFirmNameMandatory", resourceQualifiedName: ClientResourceQualifiedName)]
    public string FirmName
    {
        get => _firmName;
        set => SetProperty(ref _firmName, value);
    }
    
    public ClientExpertAssociationViewModel(ITierService tierService, IConsoleSaasService consoleSaasService)
    {
        _tierService = tierService;
        _consoleSaasService = consoleSaasService;
    }

    public override void OnAfterRender(bool firstRender)
    {
        // Checked only on the first render: the explicit interface EditContext must be set from
        // outside, and if it is missing the call fails at once with a message naming the property.
        if (firstRender && ((IWithFormViewModel) this).EditContext == null)
        {
            throw new InvalidOperationException($"Vous devez fournir une valeur à la propriété '{nameof(IWithFormViewModel.EditContext)}'." +
                                                $"Propager le '{typeof(EditContext)}' associé à la vue.");
        }
        base.OnAfterRender(firstRender);
    }

    
    public async Task OnCancel()
    {
        await CancelAssociation.InvokeAsync();
    }

    /// <summary>
    /// Sets the four fields to null without touching Model, so HasPendingChanges then compares
    /// nulls with the model's values.
    /// </summary>
    public void Reset()
    {
        FirmName = default;
        FirstName = default;
        LastName = default;
        Email = default;
    }

    public override bool CanSave()
    {
            // Example: if the typed Email differs from the model's Email, saving is allowed; if
            // all four values are identical, it is not.
            return Model != default && HasPendingChanges();
    }

    public override async Task<object> OnSaveAsync(object model)
    {
        var expert = model as ExpertModel;
        // Only status 200 counts as success; any other code returns an ErrorReturn with HasErrors
        // set, and no handlers are raised.
        var res = await _consoleSaasService.AssociateExpert(expert);
        if (res != StatusCodes.Status200OK)
        {
            return new ErrorReturn { HasErrors = true, ErrorMessage = "Erreur à définir" };
        }
        await ExpertAssociationSent.InvokeAsync(expert);
        return expert;
    }

    private bool HasPendingChanges()
    {
        // Plain string comparison, so differences in case or whitespace count as changes, and null
        // equals only null.
        return Model.FirmName != FirmName
               || Model.FirstName != FirstName
               || Model.LastName != LastName
               || Model.Email != Email;
    }
}
