/*
 * Holds one tenant's provisioning record, keyed by TenantId. Status holds the requested or reached
 * service outcome, and State holds where the worker run stands. Equals and GetHashCode both cover
 * all seven properties, so two records match only when every field agrees.
 * ToTenantServiceInstanceDto copies only TenantId, ServiceType and Status.
 */
using System;
using System.ComponentModel.DataAnnotations;
using InsightsProvisioning.Dto;
using Newtonsoft.Json.Converters;

namespace InsightsProvisioning.Models
{
    public sealed class TenantInstance : IEquatable<TenantInstance>
    {
        [Key]
        public Guid TenantId { get; set; }
        public Guid OrganizationId { get; set; }
        public string ServiceType { get; set; }

        [System.Text.Json.Serialization.JsonConverter(typeof(StringEnumConverter))]
        public ServiceInstanceStatus Status { get; set; }
        public ProvisioningStatus State { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastUpdatetime { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as TenantInstance);
        }

        public bool Equals(TenantInstance other)
        {
            // CreationTime and LastUpdatetime are compared with ==, which on DateTime compares
            // ticks only, so values that differ only in Kind still match.
            return other != null &&
                   TenantId.Equals(other.TenantId) &&
                   OrganizationId.Equals(other.OrganizationId) &&
                   ServiceType == other.ServiceType &&
                   Status == other.Status &&
                   State == other.State &&
                   CreationTime == other.CreationTime &&
                   LastUpdatetime == other.LastUpdatetime;
        }

        public override int GetHashCode()
        {
            // Hashes exactly the fields Equals compares, so equal records hash alike. Changing any
            // field of a record that is held in a hash set changes its hash.
            return HashCode.Combine(TenantId, OrganizationId, ServiceType, Status, State, CreationTime, LastUpdatetime);
        }

        /// <summary>
        /// Only three fields are copied. OrganizationId, State and the timestamps are not part of
        /// the result.
        /// </summary>
        public TenantServiceInstanceDto ToTenantServiceInstanceDto()
        {
            return new TenantServiceInstanceDto
            {
                TenantId = this.TenantId,
                ServiceType = this.ServiceType,
                Status = this.Status
            };
        }
    }
}
