using Discovery.Dto.Enumerations;

namespace Discovery.Dto.Helpers;

public static class ProfileHelper
{
    /// <summary>
    /// Le profil tel que UserModel.Profile le porte : le nom de l'énumération.
    /// </summary>
    public static string ProfileToString(Profile profile) => profile.ToString();

    /// <summary>
    /// Le profil d'authentification d'un profil utilisateur : les administrateurs sont Admin.
    /// </summary>
    public static Privivan.Authentification.Dtos.Profile ProfileFromString(string profile)
        => profile == ProfileToString(Profile.Administrator) || profile == ProfileToString(Profile.LeadAdmin)
            ? Privivan.Authentification.Dtos.Profile.Admin
            : Privivan.Authentification.Dtos.Profile.User;
}
