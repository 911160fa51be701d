/*
 * A portal user as ILoginService creates, reads and updates it. It carries identity, contact
 * details, profile, account status, whether it is the primary contact, and a Selected flag.
 */
using Discovery.BusinessLogic.Enumerations;

namespace Discovery.BusinessLogic.Models;

public class UserModel
{
    public string Id { get; set; }
    public int ContactId { get; set; }
    public string PcfCode { get; set; }
    public string Civility { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    /// <summary>
    /// CompleteName is computed on every read and keeps the space even when a part is missing. For
    /// example, FirstName null with LastName "Lee" gives " Lee".
    /// </summary>
    public string CompleteName => $"{FirstName} {LastName}";
    public string Email { get; set; }
    public string Profile { get; set; }
    public string NewProfile { get; set; }
    public string ProfessionalPhoneNumber { get; set; }
    public string CellPhoneNumber { get; set; }
    public UserStatus Status { get; set; }
    public bool IsPrimaryContact { get; set; }
    public bool Selected { get; set; }
}
