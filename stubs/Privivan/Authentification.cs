// Stand-in for Privivan.Authentification.Dtos, the profile and tier types of Privivan's sign-in service.
namespace Privivan.Authentification.Dtos;

public enum Profile
{
    User,
    Admin
}

public enum TierType
{
    Client,
    Prospect,
    Expert,
    Revendeur,
    Integrateur
}

public static class TierTypeExtensions
{
    public static bool IsProspect(this TierType tierType) => tierType == TierType.Prospect;

    public static bool IsExpert(this TierType tierType) => tierType == TierType.Expert;

    public static bool IsRevendeurOrIsIntegrateur(this TierType tierType)
        => tierType is TierType.Revendeur or TierType.Integrateur;
}
