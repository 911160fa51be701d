// Stand-in for SubscriptionsDtos, the types of the subscriptions (preferences center) service.
namespace SubscriptionsDtos
{
    public enum SubscriptionCategory
    {
        Newsletters,
        Notifications,
        MailToPhone
    }
}

namespace SubscriptionsDtos.Tree
{
    /// <summary>Marks the namespace of the subscription tree that the view models import; none of its types is used.</summary>
    internal static class TreeNamespace
    {
    }
}
