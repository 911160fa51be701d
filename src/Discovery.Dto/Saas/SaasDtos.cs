/*
 * SaaS collaborator, folder and article DTOs used by the SaaS and contact services. Deleting
 * contacts goes by e-mail address, and a folder assignment reports the total users on the licence.
 */
namespace Discovery.Dto.Saas;

public class DiscoveryCollabFolderAccessDto
{
}

public class DiscoverySaasCollabAccessDto
{
}

public class DiscoveryAddRemoveSaasCollabContactsDto
{
}

public class DiscoverySaasDeleteContactsDto
{
    public string[] Emails { get; set; }
}

public class DiscoverySaasArticleLibelleDto
{
    public string PaId { get; set; }
    public string ArticleLibelle { get; set; }
}

public class DiscoverySaasFolderAssignDto
{
    public int TotalUsersOnLicense { get; set; }
}
