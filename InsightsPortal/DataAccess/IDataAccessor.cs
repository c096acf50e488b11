/*
 * Declares async execution of a QueryCommand, either returning its result as text or returning a
 * bool.
 */
using System.Threading.Tasks;

#nullable enable
namespace InsightsPortal.DataAccess
{
    public interface IDataAccessor
    {
        Task<string> ExecuteQueryAsync(QueryCommand queryCommand);

        Task<bool> ExecuteNonQueryAsync(QueryCommand queryCommand);
    }
}
#nullable disable
