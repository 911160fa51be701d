/*
 * A tier's PCF code and VIP flag, and its SaaS role. The SaasTierType extensions test for
 * ClientMixte and Expert.
 */
namespace Discovery.BusinessLogic.Models;

public class TierModel
{
    public string PcfCode { get; set; }
    public bool IsVip { get; set; }
}

public enum SaasTierType
{
    None,
    Client,
    ClientMixte,
    Expert
}
