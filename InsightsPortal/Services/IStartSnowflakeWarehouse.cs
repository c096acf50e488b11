/*
 * Contract for waking a tenant's Snowflake warehouse before dashboards query it.
 */
using System.Threading.Tasks;

namespace InsightsPortal.Services
{
    public interface IStartSnowflakeWarehouse
    {
        Task StartWarehouse(string tenantId);
    }
}
