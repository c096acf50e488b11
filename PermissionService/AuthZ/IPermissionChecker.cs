using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PermissionService.Dto;

namespace PermissionService.AuthZ
{
    /// <summary>
    /// One check of a user's action on a resource; a request is granted only when every checker grants it.
    /// </summary>
    public interface IPermissionChecker
    {
        /// <summary>
        /// Returns whether this checker alone grants the action on the resource. Callers AND the
        /// results of all checkers.
        /// </summary>
        Task<bool> IsGrantedAsync(Guid userId, string action, string resource);

        /// <returns>One result per action/resource pair, in order</returns>
        Task<List<bool>> IsGrantedBulkAsync(Guid userId, IList<ActionResource> actionResources);
    }
}
