/*
 * User status, company kind and address kinds. AddressService turns AddressTypes names into
 * AdrType codes.
 */
namespace Discovery.BusinessLogic.Enumerations;

public enum UserStatus
{
    Pending,
    Active,
    Disabled
}

public enum CompanyType
{
    Societe,
    Particulier
}

public enum AddressTypes
{
    Company,
    SocietePhysique,
    Livraison,
    Facturation
}
