using Util;
using System.Threading;
using System.Collections.Generic;

namespace LicenseResourceManager
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.10.8.0 (NJsonSchema v10.3.11.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface ILicenseResourceManagerClient
    {
        /// <summary>
        /// Get the licensing scheme (license pool vs. user license)
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserLicensingStatusDto> GetUserLicensingStatusAsync(string accountId);

        /// <summary>
        /// Get the licensing scheme (license pool vs. user license)
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserLicensingStatusDto> GetUserLicensingStatusAsync(string accountId, System.Threading.CancellationToken cancellationToken);


        /// <summary>
        /// Update the licensing scheme
        /// </summary>
        /// <param name="enableUserLicensing">Whether the account uses user-based licensing.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserLicensingStatusDto> UpdateUserLicensingStatusAsync(string accountId, bool? enableUserLicensing);

        /// <summary>
        /// Update the licensing scheme
        /// </summary>
        /// <param name="enableUserLicensing">Whether the account uses user-based licensing.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserLicensingStatusDto> UpdateUserLicensingStatusAsync(string accountId, bool? enableUserLicensing, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<MLServiceDetailsDto> GetMLServiceDetailsAsync(string accountId, ApiKeyType apiKeyType);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<MLServiceDetailsDto> GetMLServiceDetailsAsync(string accountId, ApiKeyType apiKeyType, System.Threading.CancellationToken cancellationToken);


        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RemoveOrganizationLicenseAsync(string accountId);

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RemoveOrganizationLicenseAsync(string accountId, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AccountLicenseDto>> GetAccountLicensesAsync(string accountId);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AccountLicenseDto>> GetAccountLicensesAsync(string accountId, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<AccountLicenseDto> RequestCloudPlatformLicenseAsync(string accountId, AccountLicenseRequest body);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<AccountLicenseDto> RequestCloudPlatformLicenseAsync(string accountId, AccountLicenseRequest body, System.Threading.CancellationToken cancellationToken);


        /// <param name="forceChangedEvents">When true, force events to be raised if the license was reatained in an unchanged state. Default false.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<AccountLicenseDto> RefreshAccountLicenseAsync(string accountId, string licenseCode, bool? forceChangedEvents);

        /// <param name="forceChangedEvents">When true, force events to be raised if the license was reatained in an unchanged state. Default false.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<AccountLicenseDto> RefreshAccountLicenseAsync(string accountId, string licenseCode, bool? forceChangedEvents, System.Threading.CancellationToken cancellationToken);
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateOwnerAsync(string accountId, LicenseOwnerUpdateRequestDto body);

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateOwnerAsync(string accountId, LicenseOwnerUpdateRequestDto body, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<AccountAvailableServicesDto> GetAccountAvailableServicesAsync(string accountId);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<AccountAvailableServicesDto> GetAccountAvailableServicesAsync(string accountId, System.Threading.CancellationToken cancellationToken);


        /// <param name="licenseCode">The License Code to activate.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        /// <exception cref="SingularLicenseApiException{LicenseAlreadyAllocatedException{ErrorResponse}}">Status ApiStatus.License_AlreadyAllocated</exception>
        /// <exception cref="SingularLicenseApiException{LicenseExpiredLicenseException{ErrorResponse}}">Status ApiStatus.License_ExpiredLicense</exception>
        /// <exception cref="SingularLicenseApiException{LicenseActivationLimitReachedException{ErrorResponse}}">Status ApiStatus.License_ActivationLimitReached</exception>
        /// <exception cref="SingularLicenseApiException{ApproachingActivationLimitException{ErrorResponse}}">Status ApiStatus.License_ApproachingActivationLimit</exception>
        /// <exception cref="SingularLicenseApiException{ContractualObligationsExpiredException{ErrorResponse}}">Status ApiStatus.License_ContractualObligationsExpired</exception>
        /// <exception cref="SingularLicenseApiException{ActivationTooVolatileLicenseException{ErrorResponse}}">Status ApiStatus.License_ActivationTooVolatile</exception>
        System.Threading.Tasks.Task<LicenseActivationResponseDto> ActivateOnlineAsync(string accountId, string licenseCode);

        /// <param name="licenseCode">The License Code to activate.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        /// <exception cref="SingularLicenseApiException{LicenseAlreadyAllocatedException{ErrorResponse}}">Status ApiStatus.License_AlreadyAllocated</exception>
        /// <exception cref="SingularLicenseApiException{LicenseExpiredLicenseException{ErrorResponse}}">Status ApiStatus.License_ExpiredLicense</exception>
        /// <exception cref="SingularLicenseApiException{LicenseActivationLimitReachedException{ErrorResponse}}">Status ApiStatus.License_ActivationLimitReached</exception>
        /// <exception cref="SingularLicenseApiException{ApproachingActivationLimitException{ErrorResponse}}">Status ApiStatus.License_ApproachingActivationLimit</exception>
        /// <exception cref="SingularLicenseApiException{ContractualObligationsExpiredException{ErrorResponse}}">Status ApiStatus.License_ContractualObligationsExpired</exception>
        /// <exception cref="SingularLicenseApiException{ActivationTooVolatileLicenseException{ErrorResponse}}">Status ApiStatus.License_ActivationTooVolatile</exception>
        System.Threading.Tasks.Task<LicenseActivationResponseDto> ActivateOnlineAsync(string accountId, string licenseCode, System.Threading.CancellationToken cancellationToken);


        /// <param name="licenseCode">The License Code to deactivate.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<LicenseActivationResponseDto> DeactivateOnlineAsync(string accountId, string licenseCode);

        /// <param name="licenseCode">The License Code to deactivate.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<LicenseActivationResponseDto> DeactivateOnlineAsync(string accountId, string licenseCode, System.Threading.CancellationToken cancellationToken);

        /// <param name="licenseCode">The License Code to request deactivation for.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<LicenseActivationRequestDto> GetActivationRequestAsync(string accountId, string licenseCode);

        /// <param name="licenseCode">The License Code to request deactivation for.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<LicenseActivationRequestDto> GetActivationRequestAsync(string accountId, string licenseCode, System.Threading.CancellationToken cancellationToken);

        /// <param name="licenseCode">The License Code to deactivate.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<LicenseActivationRequestDto> DeactivateOfflineAsync(string accountId, string licenseCode);

        /// <param name="licenseCode">The License Code to deactivate.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<LicenseActivationRequestDto> DeactivateOfflineAsync(string accountId, string licenseCode, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        /// <exception cref="SingularLicenseApiException{LicenseAlreadyAllocatedException{ErrorResponse}}">Status ApiStatus.License_AlreadyAllocated</exception>
        /// <exception cref="SingularLicenseApiException{LicenseExpiredLicenseException{ErrorResponse}}">Status ApiStatus.License_ExpiredLicense</exception>
        /// <exception cref="SingularLicenseApiException{LicenseActivationTokenNotYetValidException{ErrorResponse}}">Status ApiStatus.License_ActivationTokenNotYetValid</exception>
        /// <exception cref="SingularLicenseApiException{LicenseActivationLimitReachedException{ErrorResponse}}">Status ApiStatus.License_ActivationLimitReached</exception>
        /// <exception cref="SingularLicenseApiException{ApproachingActivationLimitException{ErrorResponse}}">Status ApiStatus.License_ApproachingActivationLimit</exception>
        /// <exception cref="SingularLicenseApiException{ContractualObligationsExpiredException{ErrorResponse}}">Status ApiStatus.License_ContractualObligationsExpired</exception>
        /// <exception cref="SingularLicenseApiException{ActivationTooVolatileLicenseException{ErrorResponse}}">Status ApiStatus.License_ActivationTooVolatile</exception>
        System.Threading.Tasks.Task<LicenseActivationResponseDto> ActivateOfflineAsync(string accountId, LicenseActivationDataDto body);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        /// <exception cref="SingularLicenseApiException{LicenseAlreadyAllocatedException{ErrorResponse}}">Status ApiStatus.License_AlreadyAllocated</exception>
        /// <exception cref="SingularLicenseApiException{LicenseExpiredLicenseException{ErrorResponse}}">Status ApiStatus.License_ExpiredLicense</exception>
        /// <exception cref="SingularLicenseApiException{LicenseActivationTokenNotYetValidException{ErrorResponse}}">Status ApiStatus.License_ActivationTokenNotYetValid</exception>
        /// <exception cref="SingularLicenseApiException{LicenseActivationLimitReachedException{ErrorResponse}}">Status ApiStatus.License_ActivationLimitReached</exception>
        /// <exception cref="SingularLicenseApiException{ApproachingActivationLimitException{ErrorResponse}}">Status ApiStatus.License_ApproachingActivationLimit</exception>
        /// <exception cref="SingularLicenseApiException{ContractualObligationsExpiredException{ErrorResponse}}">Status ApiStatus.License_ContractualObligationsExpired</exception>
        /// <exception cref="SingularLicenseApiException{ActivationTooVolatileLicenseException{ErrorResponse}}">Status ApiStatus.License_ActivationTooVolatile</exception>
        System.Threading.Tasks.Task<LicenseActivationResponseDto> ActivateOfflineAsync(string accountId, LicenseActivationDataDto body, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TenantServiceLicenseDto>> GetAvailableServiceLicensesAsync(string accountId, string serviceScopeId, string services);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TenantServiceLicenseDto>> GetAvailableServiceLicensesAsync(string accountId, string serviceScopeId, string services, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AccountProductAllocationDto>> GetAccountProductUsageAsync(string accountId);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AccountProductAllocationDto>> GetAccountProductUsageAsync(string accountId, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AccountProductAllocationDto>> GetServiceProductUsageAsync(string accountId, string serviceScopeId);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AccountProductAllocationDto>> GetServiceProductUsageAsync(string accountId, string serviceScopeId, System.Threading.CancellationToken cancellationToken);


        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RequestSubscriptionUpgradeToTrialAsync(string accountId, TrialToCommunityLeadDto body);

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RequestSubscriptionUpgradeToTrialAsync(string accountId, TrialToCommunityLeadDto body, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AccountProductAllocationDto>> GetTenantAllocationsAsync(string accountId);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AccountProductAllocationDto>> GetTenantAllocationsAsync(string accountId, System.Threading.CancellationToken cancellationToken);


        /// <param name="licenseCode">The License Code to activate.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        /// <exception cref="SingularLicenseApiException{LicenseAlreadyAllocatedException{ErrorResponse}}">Status ApiStatus.License_AlreadyAllocated</exception>
        /// <exception cref="SingularLicenseApiException{LicenseExpiredLicenseException{ErrorResponse}}">Status ApiStatus.License_ExpiredLicense</exception>
        /// <exception cref="SingularLicenseApiException{LicenseActivationLimitReachedException{ErrorResponse}}">Status ApiStatus.License_ActivationLimitReached</exception>
        /// <exception cref="SingularLicenseApiException{ApproachingActivationLimitException{ErrorResponse}}">Status ApiStatus.License_ApproachingActivationLimit</exception>
        /// <exception cref="SingularLicenseApiException{ContractualObligationsExpiredException{ErrorResponse}}">Status ApiStatus.License_ContractualObligationsExpired</exception>
        /// <exception cref="SingularLicenseApiException{ActivationTooVolatileLicenseException{ErrorResponse}}">Status ApiStatus.License_ActivationTooVolatile</exception>
        System.Threading.Tasks.Task<LicenseActivationResponseDto> ActivateOnlineForHostAsync(string hostAccountId, string licenseCode);

        /// <param name="licenseCode">The License Code to activate.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        /// <exception cref="SingularLicenseApiException{LicenseAlreadyAllocatedException{ErrorResponse}}">Status ApiStatus.License_AlreadyAllocated</exception>
        /// <exception cref="SingularLicenseApiException{LicenseExpiredLicenseException{ErrorResponse}}">Status ApiStatus.License_ExpiredLicense</exception>
        /// <exception cref="SingularLicenseApiException{LicenseActivationLimitReachedException{ErrorResponse}}">Status ApiStatus.License_ActivationLimitReached</exception>
        /// <exception cref="SingularLicenseApiException{ApproachingActivationLimitException{ErrorResponse}}">Status ApiStatus.License_ApproachingActivationLimit</exception>
        /// <exception cref="SingularLicenseApiException{ContractualObligationsExpiredException{ErrorResponse}}">Status ApiStatus.License_ContractualObligationsExpired</exception>
        /// <exception cref="SingularLicenseApiException{ActivationTooVolatileLicenseException{ErrorResponse}}">Status ApiStatus.License_ActivationTooVolatile</exception>
        System.Threading.Tasks.Task<LicenseActivationResponseDto> ActivateOnlineForHostAsync(string hostAccountId, string licenseCode, System.Threading.CancellationToken cancellationToken);


        /// <param name="licenseCode">The License Code to deactivate.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<LicenseActivationResponseDto> DeactivateOnlineForHostAsync(string hostAccountId, string licenseCode);

        /// <param name="licenseCode">The License Code to deactivate.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<LicenseActivationResponseDto> DeactivateOnlineForHostAsync(string hostAccountId, string licenseCode, System.Threading.CancellationToken cancellationToken);

        /// <param name="licenseCode">The License Code to request deactivation for.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<LicenseActivationRequestDto> GetActivationRequestForHostAsync(string hostAccountId, string licenseCode);

        /// <param name="licenseCode">The License Code to request deactivation for.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<LicenseActivationRequestDto> GetActivationRequestForHostAsync(string hostAccountId, string licenseCode, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        /// <exception cref="SingularLicenseApiException{LicenseAlreadyAllocatedException{ErrorResponse}}">Status ApiStatus.License_AlreadyAllocated</exception>
        /// <exception cref="SingularLicenseApiException{LicenseExpiredLicenseException{ErrorResponse}}">Status ApiStatus.License_ExpiredLicense</exception>
        /// <exception cref="SingularLicenseApiException{LicenseActivationTokenNotYetValidException{ErrorResponse}}">Status ApiStatus.License_ActivationTokenNotYetValid</exception>
        /// <exception cref="SingularLicenseApiException{LicenseActivationLimitReachedException{ErrorResponse}}">Status ApiStatus.License_ActivationLimitReached</exception>
        /// <exception cref="SingularLicenseApiException{ApproachingActivationLimitException{ErrorResponse}}">Status ApiStatus.License_ApproachingActivationLimit</exception>
        /// <exception cref="SingularLicenseApiException{ContractualObligationsExpiredException{ErrorResponse}}">Status ApiStatus.License_ContractualObligationsExpired</exception>
        /// <exception cref="SingularLicenseApiException{ActivationTooVolatileLicenseException{ErrorResponse}}">Status ApiStatus.License_ActivationTooVolatile</exception>
        System.Threading.Tasks.Task<LicenseActivationResponseDto> ActivateOfflineForHostAsync(string hostAccountId, LicenseActivationDataDto body);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        /// <exception cref="SingularLicenseApiException{LicenseAlreadyAllocatedException{ErrorResponse}}">Status ApiStatus.License_AlreadyAllocated</exception>
        /// <exception cref="SingularLicenseApiException{LicenseExpiredLicenseException{ErrorResponse}}">Status ApiStatus.License_ExpiredLicense</exception>
        /// <exception cref="SingularLicenseApiException{LicenseActivationTokenNotYetValidException{ErrorResponse}}">Status ApiStatus.License_ActivationTokenNotYetValid</exception>
        /// <exception cref="SingularLicenseApiException{LicenseActivationLimitReachedException{ErrorResponse}}">Status ApiStatus.License_ActivationLimitReached</exception>
        /// <exception cref="SingularLicenseApiException{ApproachingActivationLimitException{ErrorResponse}}">Status ApiStatus.License_ApproachingActivationLimit</exception>
        /// <exception cref="SingularLicenseApiException{ContractualObligationsExpiredException{ErrorResponse}}">Status ApiStatus.License_ContractualObligationsExpired</exception>
        /// <exception cref="SingularLicenseApiException{ActivationTooVolatileLicenseException{ErrorResponse}}">Status ApiStatus.License_ActivationTooVolatile</exception>
        System.Threading.Tasks.Task<LicenseActivationResponseDto> ActivateOfflineForHostAsync(string hostAccountId, LicenseActivationDataDto body, System.Threading.CancellationToken cancellationToken);

        /// <param name="licenseCode">The License Code to deactivate.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<LicenseActivationRequestDto> DeactivateOfflineForHostAsync(string hostAccountId, string licenseCode);

        /// <param name="licenseCode">The License Code to deactivate.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<LicenseActivationRequestDto> DeactivateOfflineForHostAsync(string hostAccountId, string licenseCode, System.Threading.CancellationToken cancellationToken);


        /// <summary>
        /// If the license has already been allocated (associated with a specific account), this method throws an exception.
        /// </summary>
        /// <param name="organizationId">The id of the organization from MSN-Calendar terms</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        /// <exception cref="SingularLicenseApiException{LicenseAlreadyAllocatedException{ErrorResponse}}">Status ApiStatus.License_AlreadyAllocated</exception>
        /// <exception cref="SingularLicenseApiException{LicenseExpiredLicenseException{ErrorResponse}}">Status ApiStatus.License_ExpiredLicense</exception>
        System.Threading.Tasks.Task<AccountLicenseDto> AllocateOrganizationLicenseAsync(string hostAccountId, string organizationId, AllocateOrganizationLicenseRequest body);

        /// <summary>
        /// If the license has already been allocated (associated with a specific account), this method throws an exception.
        /// </summary>
        /// <param name="organizationId">The id of the organization from MSN-Calendar terms</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        /// <exception cref="SingularLicenseApiException{LicenseAlreadyAllocatedException{ErrorResponse}}">Status ApiStatus.License_AlreadyAllocated</exception>
        /// <exception cref="SingularLicenseApiException{LicenseExpiredLicenseException{ErrorResponse}}">Status ApiStatus.License_ExpiredLicense</exception>
        System.Threading.Tasks.Task<AccountLicenseDto> AllocateOrganizationLicenseAsync(string hostAccountId, string organizationId, AllocateOrganizationLicenseRequest body, System.Threading.CancellationToken cancellationToken);

        /// <param name="organizationId">The id of the organization from MSN-Calendar terms</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<OrganizationLicenseWithAvailableProducts> GetOrganizationLicenseAndAvailableProductsAsync(string hostAccountId, string organizationId);

        /// <param name="organizationId">The id of the organization from MSN-Calendar terms</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        System.Threading.Tasks.Task<OrganizationLicenseWithAvailableProducts> GetOrganizationLicenseAndAvailableProductsAsync(string hostAccountId, string organizationId, System.Threading.CancellationToken cancellationToken);


        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeallocateOrganizationLicenseAsync(string organizationId, string hostAccountId);

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeallocateOrganizationLicenseAsync(string organizationId, string hostAccountId, System.Threading.CancellationToken cancellationToken);


        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task StudioDownloadedAsync(string accountId, StudioDownloadedDto body);

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task StudioDownloadedAsync(string accountId, StudioDownloadedDto body, System.Threading.CancellationToken cancellationToken);


        /// <param name="batchSize">Limit the amount of refreshed licenses</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RefreshAndDownGradeExpiredLicensesAsync(int? batchSize);

        /// <param name="batchSize">Limit the amount of refreshed licenses</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RefreshAndDownGradeExpiredLicensesAsync(int? batchSize, System.Threading.CancellationToken cancellationToken);


        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task MonitorBoonDlqAsync();

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task MonitorBoonDlqAsync(System.Threading.CancellationToken cancellationToken);


        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ReconcileBoonAsync();

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ReconcileBoonAsync(System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        [System.Obsolete]
		System.Threading.Tasks.Task AssignedPoolLicensesAsync();


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        [System.Obsolete]
		System.Threading.Tasks.Task AssignedPoolLicensesAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        /// <exception cref="SingularLicenseApiException{LicenseAlreadyAllocatedException{ErrorResponse}}">Status ApiStatus.License_AlreadyAllocated</exception>
        /// <exception cref="SingularLicenseApiException{LicenseExpiredLicenseException{ErrorResponse}}">Status ApiStatus.License_ExpiredLicense</exception>
        System.Threading.Tasks.Task<ServiceLicenseDto> AllocateServiceLicenseAsync(string accountId, string serviceScopeId,  string serviceType,  ServiceLicenseAllocationRequest body);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="SingularLicenseApiException{LicenseNotFoundException{ErrorResponse}}">Status ApiStatus.License_NotFound</exception>
        /// <exception cref="SingularLicenseApiException{LicenseAlreadyAllocatedException{ErrorResponse}}">Status ApiStatus.License_AlreadyAllocated</exception>
        /// <exception cref="SingularLicenseApiException{LicenseExpiredLicenseException{ErrorResponse}}">Status ApiStatus.License_ExpiredLicense</exception>
        System.Threading.Tasks.Task<ServiceLicenseDto> AllocateServiceLicenseAsync(string accountId, string serviceScopeId,  string serviceType,  ServiceLicenseAllocationRequest body, System.Threading.CancellationToken cancellationToken);
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeallocateServiceLicenseAsync(string accountId, string serviceScopeId,  string serviceType);

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeallocateServiceLicenseAsync(string accountId, string serviceScopeId,  string serviceType, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ServiceLicenseDto> GetServiceLicenseAsync(string accountId, string serviceScopeId,  string serviceType);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ServiceLicenseDto> GetServiceLicenseAsync(string accountId, string serviceScopeId,  string serviceType, System.Threading.CancellationToken cancellationToken);


        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeallocateAllServiceLicenseAsync(string accountId, string serviceScopeId);

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeallocateAllServiceLicenseAsync(string accountId, string serviceScopeId, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ServiceLicenseDto> GetServiceLicensesForScopeIdAsync(string accountId, string serviceScopeId);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ServiceLicenseDto> GetServiceLicensesForScopeIdAsync(string accountId, string serviceScopeId, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ServiceLicenseDto>> GetAllServiceLicensesAsync(string accountId);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ServiceLicenseDto>> GetAllServiceLicensesAsync(string accountId, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ProductDto>> GetServiceLicenseProductsAsync(string accountId,  string serviceScopeId,  string serviceType);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ProductDto>> GetServiceLicenseProductsAsync(string accountId,  string serviceScopeId,  string serviceType, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ServiceLicenseStatusDto> GetServiceLicenseStatusAsync(string accountId,  string serviceScopeId,  string serviceType);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ServiceLicenseStatusDto> GetServiceLicenseStatusAsync(string accountId,  string serviceScopeId,  string serviceType, System.Threading.CancellationToken cancellationToken);


        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ServiceLicenseDto> GetServiceLicenseWithoutAccountIdAsync(string serviceScopeId,  string serviceType);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ServiceLicenseDto> GetServiceLicenseWithoutAccountIdAsync(string serviceScopeId,  string serviceType, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get service health information.
        /// </summary>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<string> GetHealthAsync();

        /// <summary>
        /// Get service health information.
        /// </summary>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<string> GetHealthAsync(System.Threading.CancellationToken cancellationToken);
    }

    public interface ILicenseResourceManagerConfiguration
    {
        string GetBaseUrl();
    }
}
