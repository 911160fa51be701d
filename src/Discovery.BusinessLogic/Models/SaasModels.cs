/*
 * SaaS folder and collaborator models used by ISaasFolderService and ISaasUserService.
 * FolderDetailsModel.License is nullable, so a folder's details may carry no licence.
 */
namespace Discovery.BusinessLogic.Models;

public class FolderDetailsModel
{
    public int? License { get; set; }
}

public class SaasFolderModel
{
    public int FolderId { get; set; }
}

public class SaasCollaboratorModel
{
}

public class SaasCollaboratorDetailsModel
{
}

public class CreateFolderModel
{
    public string LicenceNumber { get; set; }
    public string FolderName { get; set; }
}
