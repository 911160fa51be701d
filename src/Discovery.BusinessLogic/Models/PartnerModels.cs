/*
 * The parties of the SaaS console: an expert firm, a reseller and a client, each handed to the
 * matching IConsoleSaasService association method. Each carries a firm or company name and its
 * contact's name and e-mail. ClientModel also holds its own PcfCode, an ExpertPcfCode, the
 * software and the licence number.
 */
namespace Discovery.BusinessLogic.Models;

public class ExpertModel
{
    public string FirmName { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
}

public class RevendeurModel
{
    public string FirmName { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
}

public class ClientModel
{
    public string PcfCode { get; set; }
    public string RaisonSociale { get; set; }
    public string ExpertPcfCode { get; set; }
    public string CompanyName { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string Software { get; set; }
    public string ClientLicenceNumber { get; set; }
}
