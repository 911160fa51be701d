/*
 * Declares a folder creation form view model with folder name, codes, a licence number and role
 * flags. A licence dictionary and a licence-availability flag sit alongside these fields. It
 * raises async events when creation is sent or cancelled.
 */
using Discovery.BusinessLogic.Models;
using Discovery.ViewModels.Forms;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;
public interface ICreateFolderViewModel : IViewModel<CreateFolderModel>, IWithFormViewModel
{
	event Func<CreateFolderModel, Task> CreateFolderSent;
	event Func<Task> CancelFolderCreation;
	bool IsLicenceNotAvailable { get; set; }

	//Fields and Data bindings
	string FolderName { get; set; }
	string FolderNameOld { get; set; }
	string PcfCode { get; set; }
	string LicenceNumber { get; set; }
	string SelectedArtShortName { get; set; }
	bool IsExpert { get; set; }
	bool IsRvd { get; set; }
	bool IsClientCreationFolder { get; set; }
	/// <summary>
	/// SetArtShortName takes a licence number and fills SelectedArtShortName; licences is
	/// string-keyed.
	/// </summary>
	Dictionary<string, string> licences { get; set; }
	//Methods
	void SetArtShortName(string licNumber);
	void Reset();
	Task OnCancel();
}
