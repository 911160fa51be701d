/*
 * User profiles. ProfileHelper maps LeadAdmin and Administrator to Admin, and User to User.
 */
namespace Discovery.Dto.Enumerations;

public enum Profile
{
    LeadAdmin,
    Administrator,
    User
}
