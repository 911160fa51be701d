/*
 * Models for company name changes, contact updates and personal information. CompanyNameModel
 * keeps its files in two string-keyed dictionaries, old and newest, and each entry pairs a browser
 * file with its Downloader.
 */
using Discovery.BusinessLogic.Enumerations;
using Discovery.BusinessLogic.Services;
using Microsoft.AspNetCore.Components.Forms;

namespace Discovery.BusinessLogic.Models;

public class CompanyNameModel
{
    public CompanyType CompanyType { get; set; }
    public Dictionary<string, (IBrowserFile file, Downloader download)> OldFiles { get; set; } = new();
    public Dictionary<string, (IBrowserFile file, Downloader download)> NewestFiles { get; set; } = new();
}

public class ContactUpdateModel
{
}

public class PersonalInformationModel
{
    public string CompanyName { get; set; }
}
