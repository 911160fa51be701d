/*
 * Forms for changing a user's e-mail, mobile phone or password, each sent to the matching
 * ILoginService update method. Reset clears the values the user typed, including the current
 * password. It keeps ActualEmail, so the same model can serve another attempt by the same user.
 */
namespace Discovery.BusinessLogic.Models;

public class EmailModel
{
    public string ActualEmail { get; set; }
    public string NewEmail { get; set; }
    public string ActualPassword { get; set; }
    public string ConfirmEmail { get; set; }

    /// <summary>
    /// The cleared fields become empty strings, not null, so bound inputs show blank rather than
    /// null.
    /// </summary>
    public void Reset()
    {
        NewEmail = string.Empty;
        ActualPassword = string.Empty;
        ConfirmEmail = string.Empty;
    }
}

public class MobilePhoneModel
{
    public string ActualEmail { get; set; }
    public string NewMobilePhone { get; set; }
    public string ActualPassword { get; set; }
    public string ConfirmMobilePhone { get; set; }

    public void Reset()
    {
        NewMobilePhone = string.Empty;
        ActualPassword = string.Empty;
        ConfirmMobilePhone = string.Empty;
    }
}

public class PasswordModel
{
    public string ActualEmail { get; set; }
    public string ActualPassword { get; set; }
    public string NewPassword { get; set; }
    public string ConfirmNewPassword { get; set; }

    public void Reset()
    {
        ActualPassword = string.Empty;
        NewPassword = string.Empty;
        ConfirmNewPassword = string.Empty;
    }
}
