/*
 * Edits the custom name of an online backup. When a backup with a different Id is passed in, it is
 * copied into a fresh model whose Title and CustomName are bound to this view model's properties.
 * Saving sends the model to the backup service. A successful save writes the new name back onto
 * the passed-in backup, and a failed save restores the backup's old name on the model.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel.Interface;
using ZalnoMex.Blazor.MVVM;
using System;
using System.Threading.Tasks;

namespace Discovery.ViewModels.ViewModel;

public class OnlineBackupEditViewModel : ViewModelBase<OnlineBackupModel>, IOnlineBackupEditViewModel
{

    private readonly IOnlineBackupService _onlineBackupService;
    public string? Title
    {
        get => _title;
        set => SetProperty(ref _title, value, nameof(Title));
    }
    private string? _title;


    public string? CustomName
    {
        // While no custom name is typed, the field shows the title instead.
        get => string.IsNullOrEmpty(_customName) ? _title : _customName;
        set => SetProperty(ref _customName, value, nameof(CustomName));
    }
    private string? _customName;


    public OnlineBackupModel? Backup { get; set; }

    public OnlineBackupEditViewModel(IOnlineBackupService onlineBackupService)
    {
        this._onlineBackupService = onlineBackupService;
    }

    public override void OnParametersSet()
    {
        // The Id check means that passing the same backup again keeps the current model and its
        // bindings.
        if (Backup is not null && Backup.Id != Model.Id)
        {
            // Edits go to this copy, so the passed-in Backup changes only after a successful save.
            var model = new OnlineBackupModel
            {
                Id = Backup.Id,
                SoftwareVersion = Backup.SoftwareVersion,
                CustomName = Backup.CustomName,
                FileName = Backup.FileName,
                ProdId = Backup.ProdId,
                Title = Backup.Title
            };
            SetModel(model);
            BindModel(() => Model.Title, () => Title);
            BindModel(() => Model.CustomName, () => CustomName);
        }

        base.OnParametersSet();
    }

    /// <summary>
    /// The backing field is checked rather than the property, so the Title fallback alone never
    /// enables saving.
    /// </summary>
    public override bool CanSave()
        => !string.IsNullOrEmpty(_customName) && CustomName != Model.CustomName;

    public override async Task<object?> OnSaveAsync(object? model)
    {
        OnlineBackupModel backupModel = (model as OnlineBackupModel)!;


        bool saveOperationResult = await _onlineBackupService.SaveOnlineBackupAsync(backupModel);

        if (saveOperationResult && Backup is not null)
            Backup.CustomName = backupModel.CustomName;
        else if (!saveOperationResult && Backup is not null)
            backupModel.CustomName = Backup.CustomName;

        return saveOperationResult;

    }
}
