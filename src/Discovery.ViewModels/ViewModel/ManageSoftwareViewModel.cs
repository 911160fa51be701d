/*
 * Backs a form for sending a software-management request for a customer's article. OnParametersSet
 * copies the article, reseller (Rvd) and accountant (Ec) details from SoftwaresAndServicesModel,
 * and the user's own details from IUserService, into bindable properties. The user fills in Motif
 * and confirms a phone number, and CanSave gates submission. OnSaveAsync sends the request through
 * IManageSoftwareService and, on success, writes a changed phone number back to the user's profile
 * through ILoginService. Reset clears the input fields between uses of the form.
 */
using Discovery.BusinessLogic.Attributes;
using Discovery.BusinessLogic.Enumerations;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;

namespace Discovery.ViewModels.ViewModel
{
    public class ManageSoftwareViewModel : ViewModelBase<ManageSoftwareModel>, IManageSoftwareViewModel
    {
        /// <summary>
        /// Fixed reason labels for ending a contract, visible within this assembly. They are
        /// user-facing French text, so editing one changes what users see.
        /// </summary>
        internal const string TerminateContractReason_NewEditor = "Changement d’éditeur";
        internal const string TerminateContractReason_NoMoney = "Contraintes financières";
        internal const string TerminateContractReason_NoNeedForTechnicalSupport = "Support technique non nécessaire";
        internal const string TerminateContractReason_StopActivity = "Cessation d’activité";
        internal const string TerminateContractReason_SwitchToAnotherPrivivanSolution = "Choix d’une autre solution PRIVIVAN";
        internal const string TerminateContractReason_ToAccounting = "J'externalise auprès de mon Comptable";
        internal const string TerminateContractReason_ToRetailer = "Souscription via un revendeur agréé";
        internal const string TerminateContractReason_UnsatisfiedOfProduct = "Produit inadapté";
        internal const string TerminateContractReason_UnsatisfiedOfService = "Service inadapté";
        internal const string TerminateContractReason_OtherProductRecommendedByMyAccountant = "Autre produit recommandé par mon expert-comptable";

        /// <summary>
        /// Resource path passed to the LocalizedRequired attributes below, so the required-field
        /// messages for Motif and PhoneNumber are looked up under this component's resources.
        /// </summary>
        private const string ClientResourceQualifiedName = "Components.LicensesServices.ManageSoftwareModal";

        private string _motif;
        private string _phoneNumber;
        private string _pcfCode;
        private string _customerPcfCode;
        private string _lastName;
        private string _firstName;
        private string _articleLabel;
        private string _articleCountryCode;
        private string _rvdEmail;
        private string _rvdType;
        private string _rvdPcfCode;
        private string _rvdRaisonSociale;
        private string _ecEmail;
        private string _ecPcfCode;
        private string _ecRaisonSociale;
        private int _license;
        private string _terminateContractReason;
        private string _terminateContractComment;
        
        private readonly IUserService _userService;
        private readonly IManageSoftwareService _manageSoftwareService;
        private readonly ILoginService _loginService;

        /// <summary>
        /// Last SoftwaresAndServicesModel instance already copied into the fields. OnParametersSet
        /// compares against it by reference, so a repeated parameter pass with the same instance
        /// does not overwrite values the user has since edited, such as PhoneNumber.
        /// </summary>
        private SoftwaresAndServicesModel _softwaresAndServicesModelCache;

        [LocalizedRequired("FieldMotif", ClientResourceQualifiedName)]
        public string Motif
        {
            get { return _motif; }
            set { SetProperty(ref _motif, value); }
        }

        [LocalizedRequired("FieldPhoneNumber", ClientResourceQualifiedName)]
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set { SetProperty(ref _phoneNumber, value); }
        }

        public string PcfCode
        {
            get { return _pcfCode; }
            set { SetProperty(ref _pcfCode, value); }
        }

        public string CustomerPcfCode
        {
            get { return _customerPcfCode; }
            set { SetProperty(ref _customerPcfCode, value); }
        }

        public string LastName
        {
            get { return _lastName; }
            set { SetProperty(ref _lastName, value); }
        }

        public string FirstName
        {
            get { return _firstName; }
            set { SetProperty(ref _firstName, value); }
        }

        public string ArticleLabel
        {
            get { return _articleLabel; }
            set { SetProperty(ref _articleLabel, value); }
        }

        public string ArticleCountryCode
        {
            get { return _articleCountryCode; }
            set { SetProperty(ref _articleCountryCode, value); }
        }

        public int License
        {
            get { return _license; }
            set { SetProperty(ref _license, value); }
        }
        
        public string RvdEmail
        {
            get { return _rvdEmail; }
            set { SetProperty(ref _rvdEmail, value); }
        }
        
        public string RvdType
        {
            get { return _rvdType; }
            set { SetProperty(ref _rvdType, value); }
        }

        public string RvdPcfCode
        {
            get { return _rvdPcfCode; }
            set { SetProperty(ref _rvdPcfCode, value); }
        }

        public string RvdRaisonSociale
        {
            get { return _rvdRaisonSociale; }
            set { SetProperty(ref _rvdRaisonSociale, value); }
        }

        public string EcEmail
        {
            get { return _ecEmail; }
            set { SetProperty(ref _ecEmail, value); }
        }
        
        public string EcPcfCode
        {
            get { return _ecPcfCode; }
            set { SetProperty(ref _ecPcfCode, value); }
        }
        
        public string EcRaisonSociale
        {
            get { return _ecRaisonSociale; }
            set { SetProperty(ref _ecRaisonSociale, value); }
        }
        
        public string TerminateContractReason
        {
            get { return _terminateContractReason; }
            set { SetProperty(ref _terminateContractReason, value); }
        }
        
        public string TerminateContractComment
        {
            get { return _terminateContractComment; }
            set { SetProperty(ref _terminateContractComment, value); }
        }

        /// <summary>
        /// Supplied from outside before OnParametersSet runs. Whenever it is a different instance
        /// from the cached one, its members are read, so it must be non-null at that point.
        /// </summary>
        public SoftwaresAndServicesModel SoftwaresAndServicesModel { get; set; }

        public ManageSoftwareViewModel(IUserService userService, IManageSoftwareService manageSoftwareService, ILoginService loginService)
        {
            _userService = userService;
            _manageSoftwareService = manageSoftwareService;
            _loginService = loginService;
        }

        /// <summary>
        /// Prepares the form for a new request. It restores the phone number from the user's
        /// profile and clears the free-text inputs, then calls StateHasChanged so bound views
        /// re-render with the cleared values.
        /// </summary>
        public void Reset()
        {
            // Prefers the professional number when it is non-empty, otherwise the cell number,
            // otherwise an empty string. For example, with professional "" and cell null the
            // result is "", which makes CanSave return false.
            PhoneNumber = string.IsNullOrEmpty(_userService.AuthentifiedUser.ProfessionalPhoneNumber) ? _userService.AuthentifiedUser.CellPhoneNumber ?? string.Empty : _userService.AuthentifiedUser.ProfessionalPhoneNumber;
            Motif = null;
            TerminateContractReason = null;
            TerminateContractComment = null;
            StateHasChanged();
        }

        /// <summary>
        /// Reads the backing fields directly. It checks the names on the authenticated user held by
        /// the service rather than the LastName/FirstName copies, so a user profile without a name
        /// blocks saving.
        /// </summary>
        public override bool CanSave()
        {
            return !string.IsNullOrEmpty(_motif) &&
                   !string.IsNullOrEmpty(_phoneNumber) && 
                   !string.IsNullOrEmpty(_userService.AuthentifiedUser.FirstName) &&
                   !string.IsNullOrEmpty(_userService.AuthentifiedUser.LastName);
        }

        /// <summary>
        /// Runs on every parameter pass, but copies values only when a new
        /// SoftwaresAndServicesModel instance has arrived.
        /// </summary>
        public override void OnParametersSet()
        {
            base.OnParametersSet();

            if (!ReferenceEquals(SoftwaresAndServicesModel, _softwaresAndServicesModelCache))
            {
                CustomerPcfCode = SoftwaresAndServicesModel.CustomerPcfCode;
                // Unlike CustomerPcfCode, which comes from the model, this code is taken from the
                // user service.
                PcfCode = _userService.PcfCode;
                LastName = _userService.AuthentifiedUser.LastName;
                FirstName = _userService.AuthentifiedUser.FirstName;
                ArticleLabel = SoftwaresAndServicesModel.ArticleLabel;
                ArticleCountryCode = SoftwaresAndServicesModel.ArticleCountryCode;
                License = SoftwaresAndServicesModel.License;
                RvdEmail = SoftwaresAndServicesModel.RvdEmail;
                RvdType = SoftwaresAndServicesModel.RvdType;
                RvdPcfCode = SoftwaresAndServicesModel.RvdPcfCode;
                RvdRaisonSociale = SoftwaresAndServicesModel.RvdCompanyName;
                EcEmail = SoftwaresAndServicesModel.EcEmail;
                EcPcfCode = SoftwaresAndServicesModel.EcPcfCode;
                EcRaisonSociale = SoftwaresAndServicesModel.EcCompanyName;
                PhoneNumber = string.IsNullOrEmpty(_userService.AuthentifiedUser.ProfessionalPhoneNumber) ? _userService.AuthentifiedUser.CellPhoneNumber ?? string.Empty : _userService.AuthentifiedUser.ProfessionalPhoneNumber;
                // Recorded only after all copies are made, so the next pass with the same instance
                // skips the whole block.
                _softwaresAndServicesModelCache = SoftwaresAndServicesModel;
            }
        }

        /// <summary>
        /// Casts the incoming object with "as", so a non-ManageSoftwareModel value reaches the
        /// service as null. The service result is returned unchanged whether or not it succeeded;
        /// the local side effects happen only on success.
        /// </summary>
        public override async Task<object> OnSaveAsync(object model)
        {
            var request = model as ManageSoftwareModel;
            var result = await _manageSoftwareService.ManageSoftwareRequest(request);
            // The property pattern is false for a null result as well as for a tuple whose third
            // item is false. On that path Motif is kept, so the user can retry.
            if (result is { Item3: true })
            {
                Motif = null;
                
                // Compared with the stored professional number, not the cell number. For example,
                // with professional "" and cell "0601", the fallback puts "0601" in PhoneNumber.
                // That differs from "", so the cell number is saved as the professional number.
                if (PhoneNumber != _userService.AuthentifiedUser.ProfessionalPhoneNumber)
                {
                    // The object returned as AuthentifiedUser has its ProfessionalPhoneNumber set
                    // before being passed to UpdateUser.
                    var userToUpdate = _userService.AuthentifiedUser;
                    userToUpdate.ProfessionalPhoneNumber = PhoneNumber;
                    await _loginService.UpdateUser(userToUpdate);
                }
            }
            
            return result;
        }
    }
}
