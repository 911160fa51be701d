/*
 * Declares a company-name view model with a customer-management flag, a contact update model and a
 * company type. It also holds two string-keyed file collections.
 */
using Discovery.BusinessLogic.Enumerations;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Microsoft.AspNetCore.Components.Forms;
using ZalnoMex.Blazor.MVVM;
using System.Collections.Generic;

namespace Discovery.ViewModels.ViewModel;
public interface ICompanyNameViewModel : IViewModel<CompanyNameModel>
{
    bool IsCustomerManagement { get; set; }
    ContactUpdateModel ContactUpdateModel { get; set; }
    CompanyType CompanyType { get; set; }
    /// <summary>
    /// Each entry pairs an uploaded IBrowserFile with its Downloader; OldFiles and NewestFiles
    /// share the same shape.
    /// </summary>
    Dictionary<string, (IBrowserFile file, Downloader download)> OldFiles { get; set; }
    Dictionary<string, (IBrowserFile file, Downloader download)> NewestFiles { get; set; }
}
