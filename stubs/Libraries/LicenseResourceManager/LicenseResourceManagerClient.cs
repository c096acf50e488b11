// Stand-in for the LicenseResourceManager client package (not served by any registry): the client of 003's
// ILicenseResourceManagerClient against the licence service's base URL. Only GetUserLicensingStatusAsync is called
// (005's LicenseChecker); the other members of the interface are not part of this replacement.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace LicenseResourceManager
{
    public class LicenseResourceManagerConfiguration : ILicenseResourceManagerConfiguration
    {
        private readonly string _baseUrl;

        public LicenseResourceManagerConfiguration(string baseUrl)
        {
            _baseUrl = baseUrl;
        }

        public string GetBaseUrl()
        {
            return _baseUrl;
        }
    }

    public class LicenseResourceManagerClient : ILicenseResourceManagerClient
    {
        private readonly ILicenseResourceManagerConfiguration _configuration;
        private readonly HttpClient _httpClient;

        public LicenseResourceManagerClient(ILicenseResourceManagerConfiguration configuration, HttpClient httpClient)
        {
            _configuration = configuration;
            _httpClient = httpClient;
        }

        /// <summary>
        /// Nothing in this stub reads ReadResponseAsString: the body is always read whole as a
        /// string and then deserialized. The public client reads it as a string only when this is
        /// true and otherwise deserializes from the stream.
        /// </summary>
        public bool ReadResponseAsString { get; set; }

        public Task<UserLicensingStatusDto> GetUserLicensingStatusAsync(string accountId)
        {
            return GetUserLicensingStatusAsync(accountId, CancellationToken.None);
        }

        public async Task<UserLicensingStatusDto> GetUserLicensingStatusAsync(string accountId, CancellationToken cancellationToken)
        {
            var url = $"{_configuration.GetBaseUrl()?.TrimEnd('/')}/api/account/{Uri.EscapeDataString(accountId)}/user-licensing";
            using var response = await _httpClient.GetAsync(url, cancellationToken).ConfigureAwait(false);
            var text = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw new LicenseResourceManagerApiException($"The user licensing status was refused ({(int)response.StatusCode}).", (int)response.StatusCode, text);
            }

            return JsonConvert.DeserializeObject<UserLicensingStatusDto>(text);
        }

        /// <summary>
        /// Every member below throws this exception at the call itself, before any Task exists,
        /// whereas the public client sends the request to the licence service.
        /// </summary>
        private static NotSupportedException NotInReplacement() => new NotSupportedException("Insights does not call this licence service operation; the replacement client does not serve it.");

        public Task<UserLicensingStatusDto> UpdateUserLicensingStatusAsync(string accountId, bool? enableUserLicensing) => throw NotInReplacement();
        public Task<UserLicensingStatusDto> UpdateUserLicensingStatusAsync(string accountId, bool? enableUserLicensing, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<MLServiceDetailsDto> GetMLServiceDetailsAsync(string accountId, ApiKeyType apiKeyType) => throw NotInReplacement();
        public Task<MLServiceDetailsDto> GetMLServiceDetailsAsync(string accountId, ApiKeyType apiKeyType, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task RemoveOrganizationLicenseAsync(string accountId) => throw NotInReplacement();
        public Task RemoveOrganizationLicenseAsync(string accountId, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<ICollection<AccountLicenseDto>> GetAccountLicensesAsync(string accountId) => throw NotInReplacement();
        public Task<ICollection<AccountLicenseDto>> GetAccountLicensesAsync(string accountId, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<AccountLicenseDto> RequestCloudPlatformLicenseAsync(string accountId, AccountLicenseRequest body) => throw NotInReplacement();
        public Task<AccountLicenseDto> RequestCloudPlatformLicenseAsync(string accountId, AccountLicenseRequest body, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<AccountLicenseDto> RefreshAccountLicenseAsync(string accountId, string licenseCode, bool? forceChangedEvents) => throw NotInReplacement();
        public Task<AccountLicenseDto> RefreshAccountLicenseAsync(string accountId, string licenseCode, bool? forceChangedEvents, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task UpdateOwnerAsync(string accountId, LicenseOwnerUpdateRequestDto body) => throw NotInReplacement();
        public Task UpdateOwnerAsync(string accountId, LicenseOwnerUpdateRequestDto body, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<AccountAvailableServicesDto> GetAccountAvailableServicesAsync(string accountId) => throw NotInReplacement();
        public Task<AccountAvailableServicesDto> GetAccountAvailableServicesAsync(string accountId, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<LicenseActivationResponseDto> ActivateOnlineAsync(string accountId, string licenseCode) => throw NotInReplacement();
        public Task<LicenseActivationResponseDto> ActivateOnlineAsync(string accountId, string licenseCode, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<LicenseActivationResponseDto> DeactivateOnlineAsync(string accountId, string licenseCode) => throw NotInReplacement();
        public Task<LicenseActivationResponseDto> DeactivateOnlineAsync(string accountId, string licenseCode, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<LicenseActivationRequestDto> GetActivationRequestAsync(string accountId, string licenseCode) => throw NotInReplacement();
        public Task<LicenseActivationRequestDto> GetActivationRequestAsync(string accountId, string licenseCode, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<LicenseActivationRequestDto> DeactivateOfflineAsync(string accountId, string licenseCode) => throw NotInReplacement();
        public Task<LicenseActivationRequestDto> DeactivateOfflineAsync(string accountId, string licenseCode, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<LicenseActivationResponseDto> ActivateOfflineAsync(string accountId, LicenseActivationDataDto body) => throw NotInReplacement();
        public Task<LicenseActivationResponseDto> ActivateOfflineAsync(string accountId, LicenseActivationDataDto body, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<ICollection<TenantServiceLicenseDto>> GetAvailableServiceLicensesAsync(string accountId, string serviceScopeId, string services) => throw NotInReplacement();
        public Task<ICollection<TenantServiceLicenseDto>> GetAvailableServiceLicensesAsync(string accountId, string serviceScopeId, string services, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<ICollection<AccountProductAllocationDto>> GetAccountProductUsageAsync(string accountId) => throw NotInReplacement();
        public Task<ICollection<AccountProductAllocationDto>> GetAccountProductUsageAsync(string accountId, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<ICollection<AccountProductAllocationDto>> GetServiceProductUsageAsync(string accountId, string serviceScopeId) => throw NotInReplacement();
        public Task<ICollection<AccountProductAllocationDto>> GetServiceProductUsageAsync(string accountId, string serviceScopeId, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task RequestSubscriptionUpgradeToTrialAsync(string accountId, TrialToCommunityLeadDto body) => throw NotInReplacement();
        public Task RequestSubscriptionUpgradeToTrialAsync(string accountId, TrialToCommunityLeadDto body, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<ICollection<AccountProductAllocationDto>> GetTenantAllocationsAsync(string accountId) => throw NotInReplacement();
        public Task<ICollection<AccountProductAllocationDto>> GetTenantAllocationsAsync(string accountId, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<LicenseActivationResponseDto> ActivateOnlineForHostAsync(string hostAccountId, string licenseCode) => throw NotInReplacement();
        public Task<LicenseActivationResponseDto> ActivateOnlineForHostAsync(string hostAccountId, string licenseCode, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<LicenseActivationResponseDto> DeactivateOnlineForHostAsync(string hostAccountId, string licenseCode) => throw NotInReplacement();
        public Task<LicenseActivationResponseDto> DeactivateOnlineForHostAsync(string hostAccountId, string licenseCode, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<LicenseActivationRequestDto> GetActivationRequestForHostAsync(string hostAccountId, string licenseCode) => throw NotInReplacement();
        public Task<LicenseActivationRequestDto> GetActivationRequestForHostAsync(string hostAccountId, string licenseCode, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<LicenseActivationResponseDto> ActivateOfflineForHostAsync(string hostAccountId, LicenseActivationDataDto body) => throw NotInReplacement();
        public Task<LicenseActivationResponseDto> ActivateOfflineForHostAsync(string hostAccountId, LicenseActivationDataDto body, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<LicenseActivationRequestDto> DeactivateOfflineForHostAsync(string hostAccountId, string licenseCode) => throw NotInReplacement();
        public Task<LicenseActivationRequestDto> DeactivateOfflineForHostAsync(string hostAccountId, string licenseCode, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<AccountLicenseDto> AllocateOrganizationLicenseAsync(string hostAccountId, string organizationId, AllocateOrganizationLicenseRequest body) => throw NotInReplacement();
        public Task<AccountLicenseDto> AllocateOrganizationLicenseAsync(string hostAccountId, string organizationId, AllocateOrganizationLicenseRequest body, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<OrganizationLicenseWithAvailableProducts> GetOrganizationLicenseAndAvailableProductsAsync(string hostAccountId, string organizationId) => throw NotInReplacement();
        public Task<OrganizationLicenseWithAvailableProducts> GetOrganizationLicenseAndAvailableProductsAsync(string hostAccountId, string organizationId, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task DeallocateOrganizationLicenseAsync(string organizationId, string hostAccountId) => throw NotInReplacement();
        public Task DeallocateOrganizationLicenseAsync(string organizationId, string hostAccountId, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task StudioDownloadedAsync(string accountId, StudioDownloadedDto body) => throw NotInReplacement();
        public Task StudioDownloadedAsync(string accountId, StudioDownloadedDto body, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task RefreshAndDownGradeExpiredLicensesAsync(int? batchSize) => throw NotInReplacement();
        public Task RefreshAndDownGradeExpiredLicensesAsync(int? batchSize, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task MonitorBoonDlqAsync() => throw NotInReplacement();
        public Task MonitorBoonDlqAsync(CancellationToken cancellationToken) => throw NotInReplacement();
        public Task ReconcileBoonAsync() => throw NotInReplacement();
        public Task ReconcileBoonAsync(CancellationToken cancellationToken) => throw NotInReplacement();
        public Task AssignedPoolLicensesAsync() => throw NotInReplacement();
        public Task AssignedPoolLicensesAsync(CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<ServiceLicenseDto> AllocateServiceLicenseAsync(string accountId, string serviceScopeId, string serviceType, ServiceLicenseAllocationRequest body) => throw NotInReplacement();
        public Task<ServiceLicenseDto> AllocateServiceLicenseAsync(string accountId, string serviceScopeId, string serviceType, ServiceLicenseAllocationRequest body, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task DeallocateServiceLicenseAsync(string accountId, string serviceScopeId, string serviceType) => throw NotInReplacement();
        public Task DeallocateServiceLicenseAsync(string accountId, string serviceScopeId, string serviceType, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<ServiceLicenseDto> GetServiceLicenseAsync(string accountId, string serviceScopeId, string serviceType) => throw NotInReplacement();
        public Task<ServiceLicenseDto> GetServiceLicenseAsync(string accountId, string serviceScopeId, string serviceType, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task DeallocateAllServiceLicenseAsync(string accountId, string serviceScopeId) => throw NotInReplacement();
        public Task DeallocateAllServiceLicenseAsync(string accountId, string serviceScopeId, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<ServiceLicenseDto> GetServiceLicensesForScopeIdAsync(string accountId, string serviceScopeId) => throw NotInReplacement();
        public Task<ServiceLicenseDto> GetServiceLicensesForScopeIdAsync(string accountId, string serviceScopeId, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<ICollection<ServiceLicenseDto>> GetAllServiceLicensesAsync(string accountId) => throw NotInReplacement();
        public Task<ICollection<ServiceLicenseDto>> GetAllServiceLicensesAsync(string accountId, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<ICollection<ProductDto>> GetServiceLicenseProductsAsync(string accountId, string serviceScopeId, string serviceType) => throw NotInReplacement();
        public Task<ICollection<ProductDto>> GetServiceLicenseProductsAsync(string accountId, string serviceScopeId, string serviceType, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<ServiceLicenseStatusDto> GetServiceLicenseStatusAsync(string accountId, string serviceScopeId, string serviceType) => throw NotInReplacement();
        public Task<ServiceLicenseStatusDto> GetServiceLicenseStatusAsync(string accountId, string serviceScopeId, string serviceType, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<ServiceLicenseDto> GetServiceLicenseWithoutAccountIdAsync(string serviceScopeId, string serviceType) => throw NotInReplacement();
        public Task<ServiceLicenseDto> GetServiceLicenseWithoutAccountIdAsync(string serviceScopeId, string serviceType, CancellationToken cancellationToken) => throw NotInReplacement();
        public Task<string> GetHealthAsync() => throw NotInReplacement();
        public Task<string> GetHealthAsync(CancellationToken cancellationToken) => throw NotInReplacement();
    }
}
