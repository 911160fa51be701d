/*
 * Tests the three association forms: client to expert, client to reseller, and expert to client.
 * Each uses a substituted SaaS service. Each test builds a form, gives it an edit context, runs
 * the initialization hooks, fills the fields and saves. The substitute records the model it
 * receives and answers with a scripted status. The tests check that a 500 answer reports failure
 * and raises no sent event. They also check that a 200 answer raises the event with the very model
 * that was sent. xUnit builds a fresh class instance for each test, so the shared `_saasService`
 * field starts unscripted every time.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.Saas;
using Discovery.Dto.Saas;
using Discovery.ViewModels.ViewModel;

namespace Discovery.ViewModels.Tests;

public class AssociationViewModelsTests
{
    private readonly IConsoleSaasService _saasService = Substitute.For<IConsoleSaasService>();

    /// <summary>
    /// Runs the hooks in page order: edit context, OnInitializedAsync, then the first-render hook.
    /// Only after that are the four fields set, so validation and saving see these test values.
    /// </summary>
    private async Task<ClientExpertAssociationViewModel> ExpertFormAsync()
    {
        var form = new ClientExpertAssociationViewModel(Substitute.For<ITierService>(), _saasService);
        TestHelpers.GiveEditContext(form);
        await form.OnInitializedAsync();
        form.OnAfterRender(true);
        (form.FirmName, form.FirstName, form.LastName, form.Email) = ("Cabinet", "Paul", "Martin", "p@m.fr");
        return form;
    }

    [Fact]
    public async Task Expert_request_is_validated_then_sent_and_raises_ExpertAssociationSent_once_accepted()
    {
        var form = await ExpertFormAsync();
        var invalidCalls = 0;
        ExpertModel sent = null, raised = null;
        form.AddValidateErrorCallback(() => { invalidCalls++; return Task.CompletedTask; });
        // Returns(500, 200) answers 500 to the first call and 200 to every later one. Arg.Do
        // records each model, so `sent` ends up holding the one from the successful second save.
        _saasService.AssociateExpert(Arg.Do<ExpertModel>(e => sent = e)).Returns(500, 200);
        form.ExpertAssociationSent += e => { raised = e; return Task.CompletedTask; };

        // Clearing the firm name makes the first validation fail and fire the error callback.
        // Restoring it lets the second validation pass, so the callback count stays at one.
        form.FirmName = null;
        Assert.False(await form.ValidateForm());
        form.FirmName = "Cabinet";
        Assert.True(await form.ValidateForm());
        Assert.Equal(1, invalidCalls);

        // The first save meets the 500 answer, so it returns false, sets an error and leaves
        // `raised` null. The second save meets 200.
        Assert.False(await form.SaveAsync());
        Assert.True(form.Error.HasErrors);
        Assert.Null(raised);
        Assert.True(await form.SaveAsync());
        Assert.Equal(("Cabinet", "Paul", "Martin", "p@m.fr"), (sent.FirmName, sent.FirstName, sent.LastName, sent.Email));
        // Same reference: the event handler gets the exact instance that was passed to the
        // service.
        Assert.Same(sent, raised);
    }

    [Fact]
    public async Task OnCancel_raises_CancelAssociation_and_Reset_empties_the_form()
    {
        var form = await ExpertFormAsync();
        var cancelled = false;
        form.CancelAssociation += () => { cancelled = true; return Task.CompletedTask; };

        // Cancel is awaited before Reset. Once Reset has emptied the fields, CanSave must be
        // false.
        await form.OnCancel();
        form.Reset();

        Assert.True(cancelled);
        Assert.False(form.CanSave());
    }

    [Fact]
    public async Task Reseller_request_is_sent_and_raises_RvdAssociationSent_once_accepted()
    {
        // The reseller form takes no tier service, and this test skips OnAfterRender, unlike the
        // expert helper.
        var form = new ClientRvdAssociationViewModel(_saasService);
        TestHelpers.GiveEditContext(form);
        await form.OnInitializedAsync();
        (form.FirmName, form.FirstName, form.LastName, form.Email) = ("Revente", "Anne", "Roy", "a@r.fr");
        RevendeurModel sent = null, raised = null;
        _saasService.AssociateRvd(Arg.Do<RevendeurModel>(r => sent = r)).Returns(500, 200);
        form.RvdAssociationSent += r => { raised = r; return Task.CompletedTask; };

        Assert.False(await form.SaveAsync());
        Assert.Null(raised);
        Assert.True(await form.SaveAsync());
        Assert.Equal(("Revente", "Anne", "Roy", "a@r.fr"), (sent.FirmName, sent.FirstName, sent.LastName, sent.Email));
        Assert.Same(sent, raised);
    }

    [Fact]
    public async Task Associating_a_client_offers_the_French_articles_and_sends_the_form()
    {
        var articleService = Substitute.For<ISaasArticleService>();
        // Two articles with different country ids. The data source is expected to offer only the
        // "FR" one.
        articleService.GetArticlesAsync().Returns(new DiscoverySaasArticleLibelleDto[]
        {
            new() { PaId = "FR", ArticleLibelle = "PRIVIVAN Compta" }, new() { PaId = "BE", ArticleLibelle = "PRIVIVAN Boekhouding" }
        });
        var form = new ExpertClientAssociationViewModel(Substitute.For<ITierService>(), articleService, _saasService);
        TestHelpers.GiveEditContext(form);
        await form.OnInitializedAsync();
        form.OnAfterRender(true);
        (form.CompanyName, form.Software, form.ClientLicenceNumber) = ("Roy", "PRIVIVAN Compta", "123");
        ClientModel sent = null, raised = null;
        // Only 200 is scripted, so the single save is expected to succeed.
        _saasService.AssociateClient(Arg.Do<ClientModel>(c => sent = c)).Returns(200);
        form.ClientAssociationSent += c => { raised = c; return Task.CompletedTask; };

        // Empty search text with a limit of 10 still yields exactly one entry, keyed by the French
        // article label.
        Assert.Equal("PRIVIVAN Compta", Assert.Single(await form.ArticlesAsDataSourceAsync("", 10, default)).Key);
        Assert.True(await form.SaveAsync());
        Assert.Equal(("Roy", "PRIVIVAN Compta", "123"), (sent.CompanyName, sent.Software, sent.ClientLicenceNumber));
        Assert.Same(sent, raised);
    }
}
