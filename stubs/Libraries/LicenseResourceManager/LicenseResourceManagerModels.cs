// Stand-in for the LicenseResourceManager client package (not served by any registry): its exception and the DTOs
// that 003's ILicenseResourceManagerClient names. Only UserLicensingStatusDto is read (005's LicenseChecker); the
// others carry no members because nothing reads them.
using System;
using Newtonsoft.Json;

namespace LicenseResourceManager
{
    public class LicenseResourceManagerApiException : Exception
    {
        public LicenseResourceManagerApiException(string message, int statusCode, string response)
            : base($"{message}\n\nStatus: {statusCode}\nResponse: \n{response}")
        {
            StatusCode = statusCode;
            Response = response;
        }

        public int StatusCode { get; }

        public string Response { get; }
    }

    public class UserLicensingStatusDto
    {
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
    }

    public enum ApiKeyType
    {
    }

    public class MLServiceDetailsDto { }

    public class AccountLicenseDto { }

    public class AccountLicenseRequest { }

    public class LicenseOwnerUpdateRequestDto { }

    public class AccountAvailableServicesDto { }

    public class LicenseActivationResponseDto { }

    public class LicenseActivationRequestDto { }

    public class LicenseActivationDataDto { }

    public class TenantServiceLicenseDto { }

    public class AccountProductAllocationDto { }

    public class TrialToCommunityLeadDto { }

    public class AllocateOrganizationLicenseRequest { }

    public class OrganizationLicenseWithAvailableProducts { }

    public class StudioDownloadedDto { }

    public class ServiceLicenseAllocationRequest { }

    public class ServiceLicenseDto { }

    public class ProductDto { }

    public class ServiceLicenseStatusDto { }
}

// 007's Program.cs imports this namespace of the package and uses none of its types; a namespace exists in an
// assembly only through a type.
namespace LicenseResourceManager.V1
{
    internal static class ApiVersion
    {
        public const string Name = "v1";
    }
}
