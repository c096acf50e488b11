using System.Threading.Tasks;

namespace PermissionService.Directory
{
    /// <summary>
    /// GetUsers calls this concurrently, once per user.
    /// </summary>
    public interface IDirectoryUserHelper
    {
        /// <summary>
        /// Fills the user's name and email from the identity Directory; on failure the user is returned as it is.
        /// </summary>
        Task<Model.User> AddDirectoryInfo(Model.User user);
    }
}
