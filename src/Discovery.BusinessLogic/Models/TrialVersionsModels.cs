/*
 * Online trial versions as ITrialVersionsService lists, creates and deletes them. The create model
 * carries only the application, the folder and the article short name. The listed model adds the
 * article code, start and end dates, and three flags for creation, deletion and contact
 * attachment.
 */
namespace Discovery.BusinessLogic.Models;

public class TrialVersionsOnLineModel
{
    public string ApplicationName { get; set; }
    public string FolderName { get; set; }
    public string ArticleCode { get; set; }
    public string ArticleShortName { get; set; }
    public DateTime StartDateUtc { get; set; }
    public DateTime EndDateUtc { get; set; }
    public bool IsCreating { get; set; }
    public bool IsDeleting { get; set; }
    public bool IsContactAttachmentPending { get; set; }
}

public class TrialVersionsOnLineCreateModel
{
    public string ApplicationName { get; set; }
    public string FolderName { get; set; }
    public string ArticleShortName { get; set; }
}

public class TrialVersionsLicenceModel
{
}
