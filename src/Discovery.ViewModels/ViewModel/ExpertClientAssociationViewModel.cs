/*
 * Form for an expert to associate a client from company, names, email, software and licence
 * number. OnCreateAsync loads articles and keeps those whose PaId is exactly "FR". It keys
 * ArticlesAsDataSource by ArticleLibelle with the same text as the value, and
 * ArticlesAsDataSourceAsync returns that dictionary to the view. Saving calls AssociateClient, and
 * only a 200 raises ClientAssociationSent. The view must supply an EditContext by the first
 * render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Discovery.BusinessLogic.Attributes;
using Discovery.BusinessLogic.Extensions;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.Saas;
using Discovery.Dto.Saas;
using Discovery.ViewModels.Forms;
using Microsoft.AspNetCore.Components.Forms;

namespace Discovery.ViewModels.ViewModel;

public class ExpertClientAssociationViewModel : WithFormViewModelBase<ClientModel>, IExpertClientAssociationViewModel
{
    /// <summary>
    /// Resource key shared by every validation attribute in this class for its localized message.
    /// </summary>
    private const string ClientResourceQualifiedName = $"Components.ConsoleSaas.ExpertClientAssociation.ExpertClientAssociation";
    #region Fields

    private readonly ITierService _tierService;
    private readonly ISaasArticleService _saasArticleService;
    private readonly IConsoleSaasService _consoleSaasService;
    private string _firstName;
    [LocalizedRequired("FieldFirstNameMandatory", ClientResourceQualifiedName)]
    [LocalizedMaxLength("FieldFirstNameTooLong", ClientResourceQualifiedName, 40)]
    [LocalizedRegex("^[a-zA-Z'\\s\\-àáâãäåçèéêëìíîïðòóôõöùúûüýÿÀÁÂÃÄÅÇÈÉÊËÌÍÎÏÐÒÓÔÕÖÙÚÛÜÝŸ]*$", "FieldFirstNameWrongChars", ClientResourceQualifiedName)]
    public string FirstName
    { 
        get => _firstName;
        set => SetProperty(ref _firstName, value);
    }

    private string _lastName;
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

    private string _companyName;
    [LocalizedRequired("FieldCompanyNameMandatory", ClientResourceQualifiedName)]
    public string CompanyName
    {
        get => _companyName;
        set => SetProperty(ref _companyName, value);
    }

    private string _software;
    public string Software
    {
        get => _software;
        set => SetProperty(ref _software, value);
    }

    private string _clientLicenceNumber;
    /// <summary>
    /// Digits only, and an empty value also matches; with no LocalizedRequired the field is
    /// optional. Software has no validation at all.
    /// </summary>
    [LocalizedRegex("^[0-9]*$", "FieldClientLicenceNumberWrongChars", ClientResourceQualifiedName)]
    public string ClientLicenceNumber
    {
        get => _clientLicenceNumber;
        set => SetProperty(ref _clientLicenceNumber, value);
    }

    /// <summary>
    /// Null until OnCreateAsync fills it.
    /// </summary>
    public Dictionary<string, string> ArticlesAsDataSource { get; set; }
    #endregion

    #region Interface
    EditContext IWithFormViewModel.EditContext { get; set; }

    public ExpertClientAssociationViewModel(ITierService tierService,
                                            ISaasArticleService saasArticleService,
                                            IConsoleSaasService consoleSaasService)
    {
        _tierService = tierService;
        _saasArticleService = saasArticleService;
        _consoleSaasService = consoleSaasService;

    }

    public event Func<ClientModel, Task> ClientAssociationSent;
    public event Func<Task> CancelAssociation;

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

    public override async Task<object> OnCreateAsync()
    {
        var articles = await _saasArticleService.GetArticlesAsync();
        // ToDictionary throws ArgumentException if two FR articles share an ArticleLibelle. The
        // PaId comparison is case-sensitive.
        ArticlesAsDataSource = articles.Where(a => a.PaId == "FR").ToDictionary(k => k.ArticleLibelle, v => v.ArticleLibelle);

        return await Task.FromResult(new ClientModel());
    }

    public override async Task<object> OnSaveAsync(object model)
    {
        // The `as` cast means a non-ClientModel argument reaches AssociateClient as null.
        var client = model as ClientModel;

        var retourCode = await _consoleSaasService.AssociateClient(client);
        // Only 200 counts as success; other codes return the ErrorReturn without raising the
        // event.
        if (retourCode != StatusCodes.Status200OK)
        {
            return new ErrorReturn() { HasErrors = true, ErrorMessage = "Erreur à définir" };
        }
        await ClientAssociationSent.InvokeAsync(client);
        return client;
    }

    public async Task OnCancel()
    {
        await CancelAssociation.InvokeAsync();
    }

    public override bool CanSave()
    {
        return Model != null
               && HasPendingChanges();
    }

    /// <summary>
    /// All six form fields are cleared while Model stays as is.
    /// </summary>
    public void Reset()
    {
        CompanyName = null;
        FirstName = null;
        LastName = null;
        Email = null;
        Software = null;
        ClientLicenceNumber = null;
    }

    /// <summary>
    /// All six form fields take part, so a change in Software or ClientLicenceNumber alone is
    /// enough to enable save.
    /// </summary>
    private bool HasPendingChanges()
    {
        return Model.CompanyName != CompanyName
               || Model.FirstName != FirstName
               || Model.LastName != LastName
               || Model.Email != Email
               || Model.Software != Software
               || Model.ClientLicenceNumber != ClientLicenceNumber;
    }

    /// <summary>
    /// The search text, resultCount and token are ignored, and the whole dictionary loaded by
    /// OnCreateAsync is returned, or null before that call.
    /// </summary>
    public async Task<IReadOnlyDictionary<string, string>> ArticlesAsDataSourceAsync(string _, int resultCount, CancellationToken token)
    {
        return await Task.FromResult(ArticlesAsDataSource);
    }

    #endregion
}
