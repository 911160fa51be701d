/*
 * Phone number comparison, country code detection and formatting, using PhoneNumberFormat from the
 * PhoneNumbers library.
 */
using PhoneNumbers;

namespace Discovery.BusinessLogic.Services.PhoneService;

public interface IPhoneService
{
    bool IsSame(string phoneNumber, string otherPhoneNumber);
    string GetCountryCode(string phoneNumber);
    string GetFormattedPhoneNumber(string phoneNumber, string countryCode, PhoneNumberFormat format);
}
