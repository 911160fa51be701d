/*
 * Lists the users of the account identified by the user service's PcfCode and deletes them singly
 * or in bulk. Loading fetches users from the login service, flags the user whose ContactId matches
 * the primary contact id, and sorts by CompleteName. A null or empty result becomes a single
 * ErrorReturn. Deletion first removes the users' emails as SaaS contacts, and only after a 204
 * deletes their accounts. AvailableStatus and AvailableProfiles derive filter options from the
 * loaded items through the nested comparers.
 */
using Discovery.BusinessLogic.Enumerations;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.Dto.Saas;
using ZalnoMex.Blazor.MVVM;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Discovery.ViewModels.ViewModel;

public class UsersListViewModel : ViewModelListBase<UserModel>, IUsersListViewModel
{
	private readonly ILoginService _loginService;
	private readonly IUserService _userService;
	private readonly IContactService _contactService;

	public UsersListViewModel(
		ILoginService loginService,
		IUserService userService,
		IContactService contactService)
	{
		_loginService = loginService;
		_userService = userService;
		_contactService = contactService;
	}

	public string CurrentUserProfile => _userService.AuthentifiedUser.Profile;

	/// <summary>
	/// Distinct with StatusEqualityComparer keeps the first user of each status and then projects
	/// the status. For example, statuses A, A, B give A, B.
	/// </summary>
	public IEnumerable<UserStatus> AvailableStatus =>
		this.Distinct(new StatusEqualityComparer()).Select(s => s.Status);

	/// <summary>
	/// The "Utilisateurs" profile is dropped after de-duplication. A null profile survives as one
	/// entry.
	/// </summary>
	public IEnumerable<string> AvailableProfiles =>
		this.Distinct(new ProfileEqualityComparer())
			.Where(s => s.Profile != "Utilisateurs")
			.Select(s => s.Profile);

	public bool IsCurrentUser(UserModel user)
	{
		return IsCurrentUser(user.Id);
	}

	public bool IsCurrentUser(string userId)
	{
		return _userService.AuthentifiedUser.Id == userId;
	}

	public bool IsCurrentUserSelected()
	{
		// Returns true only if the authenticated user's row is among the selected items.
		return this.Any(a => a.Selected && a.Id == _userService.AuthentifiedUser.Id);
	}

	public override async Task<IEnumerable<object>> OnCreateManyAsync()
	{
		var models = await _loginService.GetUsers(_userService.PcfCode);
		if (models == null || !models.Any())
		{
			var errApi = new ErrorReturn { ErrorMessage = "Erreur à définir" };
			return new[] { errApi };
		}

		// Item2 of the returned tuple is used as the primary contact id. If no user's ContactId
		// equals it, no user is flagged.
		var primaryContactId = (await _contactService.GetPrimaryContactId(_userService.PcfCode)).Item2;
		for (var i = 0; i < models.Length; i++)
			if (models[i].ContactId == primaryContactId)
				models[i].IsPrimaryContact = true;


		return models.OrderBy(x => x.CompleteName);
	}
	public override async Task<object> OnDeleteManyAsync(IEnumerable<object> models)
	{
		var fromUserId = this._userService.AuthentifiedUser.Id;
		var count = models.Count();

		var ok = false;

		// With one model, success is the boolean from DeleteUser. With several, success means
		// every requested id comes back as deleted. With zero models, ok stays false and an
		// ErrorReturn results.
		if (count == 1)
		{
			// If the SaaS contact removal returns anything other than 204, no account is deleted
			// and the result is an error.
			var statusCode = await SaasDeleteCollabs(new [] { (models.First() as UserModel).Email });
			if (statusCode == StatusCodes.Status204NoContent)
				ok = await _loginService.DeleteUser((models.First() as UserModel).Id, fromUserId);
		}
		else if (count > 1)
		{
			var statusCode = await SaasDeleteCollabs((models.Cast<UserModel>().Select(s => s.Email)).ToArray());
			if (statusCode == StatusCodes.Status204NoContent)
			{
				var toDeleteIds = (models.Cast<UserModel>().Select(s => s.Id)).ToArray();

				var deletedIds = await _loginService.DeleteUsers(toDeleteIds, fromUserId);

				// For example, requesting a, b and c with deletedIds a and c leaves b, so ok is
				// false.
				var toDeleteNotDeletedIds = CheckNotRemovedUsers(toDeleteIds, deletedIds);

				ok = !toDeleteNotDeletedIds.Any();
			}
		}

		if (!ok)
			return new ErrorReturn { HasErrors = true, ErrorMessage = "Erreur à définir" };

		// On success the boxed boolean true is returned, not the models.
		return ok;
	}

	public async Task<int> SaasDeleteCollabs(string[] emails)
	{
		DiscoverySaasDeleteContactsDto model = new DiscoverySaasDeleteContactsDto() { Emails = emails };

		return await _contactService.DeleteSaasContacts(model);
	}
		

	/// <summary>
	/// Lazily yields each requested id that is absent from deletedIds. deletedIds is scanned once
	/// per requested id.
	/// </summary>
	private static IEnumerable<string> CheckNotRemovedUsers(IEnumerable<string> toDeleteIds, IEnumerable<string> deletedIds)
	{
		foreach (var toDeleteId in toDeleteIds)
			if (!deletedIds.Any(deletedId => deletedId == toDeleteId))
				yield return toDeleteId;
	}

	/// <summary>
	/// Treats users as equal when their Status values are equal, so Distinct keeps one user per
	/// status.
	/// </summary>
	private class StatusEqualityComparer : IEqualityComparer<UserModel>
	{
		public bool Equals(UserModel? x, UserModel? y)
		{
			return x.Status == y.Status;
		}

		public int GetHashCode([DisallowNull] UserModel obj)
		{
			return obj.Status.GetHashCode();
		}
	}

	/// <summary>
	/// Treats users as equal when their Profile strings are equal. A null profile hashes to 0, so
	/// null profiles group together.
	/// </summary>
	private class ProfileEqualityComparer : IEqualityComparer<UserModel>
	{
		public bool Equals(UserModel? x, UserModel? y)
		{
			return x.Profile == y.Profile;
		}

		public int GetHashCode([DisallowNull] UserModel obj)
		{
			return obj.Profile?.GetHashCode() ?? 0;
		}
	}
}
