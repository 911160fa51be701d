using Discovery.BusinessLogic.Models;

namespace Discovery.BusinessLogic.Services;

/// <summary>
/// Les conditions pour être contacté par courrier, téléphone ou SMS.
/// </summary>
public static class SubscriptionRules
{
    /// <summary>
    /// Une adresse de société complète : rue, code postal et ville.
    /// </summary>
    public static bool CanSubscribeToMailContact(AddressModel address)
        => !string.IsNullOrWhiteSpace(address?.AdrRue)
           && !string.IsNullOrWhiteSpace(address.AdrCp)
           && !string.IsNullOrWhiteSpace(address.AdrVille);

    /// <summary>
    /// Un numéro de téléphone professionnel.
    /// </summary>
    public static bool CanSubscribeToPhoneContact(UserModel user)
        => !string.IsNullOrWhiteSpace(user?.ProfessionalPhoneNumber);

    /// <summary>
    /// Un numéro de téléphone mobile.
    /// </summary>
    public static bool CanSubscribeToSmsContact(UserModel user)
        => !string.IsNullOrWhiteSpace(user?.CellPhoneNumber);
}
