/*
 * One preference setting of a contact: key, subscription category, sub-key, label and on/off
 * state. IPreferencesCenterService reads these settings and saves them back as an array.
 */
using SubscriptionsDtos;

namespace Discovery.BusinessLogic.Models;

public class PreferencesCenterNodeModel
{
    public string Key { get; set; }
    public SubscriptionCategory Category { get; set; }
    public string SubKey { get; set; }
    public string Label { get; set; }
    public bool IsActive { get; set; }
}
