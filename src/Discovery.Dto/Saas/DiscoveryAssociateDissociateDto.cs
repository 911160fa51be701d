/*
 * Folder–contact link changes for one licence, sent to IContactService.AssociateDissociate. Detach
 * and attach (Rattach) each come keyed both ways: folder id to contact strings, and contact string
 * to folder ids.
 */
namespace Discovery.Dto.Saas;

public class DiscoveryAssociateDissociateDto
{
    public string PcfCode { get; set; }
    public int LicNumero { get; set; }
    public Dictionary<int, string[]> DetachFolderFromContactsList { get; set; }
    public Dictionary<string, int[]> DetachContactFromFoldersList { get; set; }
    public Dictionary<int, string[]> RattachFolderToContactsList { get; set; }
    public Dictionary<string, int[]> RattachContactToFoldersList { get; set; }
}
