/*
 * A customer's software and service rows, and the request built from one that
 * IManageSoftwareService.ManageSoftwareRequest takes. Each row names the article, its country code
 * and the licence, then two parties, the Rvd one and the Ec one, each with an e-mail, PCF code and
 * company name. ManageSoftwareModel repeats these fields but calls the company RaisonSociale. It
 * adds the requester's name, phone and PCF code, a Motif, and termination reason and comment.
 */
namespace Discovery.BusinessLogic.Models;

public class SoftwaresAndServicesModel
{
    public string CustomerPcfCode { get; set; }
    public string ArticleLabel { get; set; }
    public string ArticleCountryCode { get; set; }
    public int License { get; set; }
    public string RvdEmail { get; set; }
    public string RvdType { get; set; }
    public string RvdPcfCode { get; set; }
    public string RvdCompanyName { get; set; }
    public string EcEmail { get; set; }
    public string EcPcfCode { get; set; }
    public string EcCompanyName { get; set; }
}

public class ManageSoftwareModel
{
    public string Motif { get; set; }
    public string PhoneNumber { get; set; }
    public string PcfCode { get; set; }
    public string CustomerPcfCode { get; set; }
    public string LastName { get; set; }
    public string FirstName { get; set; }
    public string ArticleLabel { get; set; }
    public string ArticleCountryCode { get; set; }
    public int License { get; set; }
    public string RvdEmail { get; set; }
    public string RvdType { get; set; }
    public string RvdPcfCode { get; set; }
    public string RvdRaisonSociale { get; set; }
    public string EcEmail { get; set; }
    public string EcPcfCode { get; set; }
    public string EcRaisonSociale { get; set; }
    public string TerminateContractReason { get; set; }
    public string TerminateContractComment { get; set; }
}

public class SoftwareComponentModel
{
    /// <summary>
    /// A component of a licensed software, paged by ISoftwareDetailService.GetComponentsAsync.
    /// </summary>
    public string ComponentName { get; set; }
}

public class SoftwareSetupModel
{
    /// <summary>
    /// One setup row of a licence, paged by ISoftwareDetailService.GetSoftwareSetupsAsync.
    /// </summary>
    public int ComputerIndex { get; set; }
}
