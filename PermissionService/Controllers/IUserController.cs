/*
 * Declares the user operations of one tenant, each addressed by organization and tenant id.
 * ActionResult lets an implementation return either the UserDto data or an HTTP status result.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using PermissionService.Dto;

namespace PermissionService.Controllers
{
    /// <summary>
    /// The user calls that the portal makes in process.
    /// </summary>
    public interface IUserController
    {
        Task<ActionResult<UserDto>> GetUser(Guid organizationId, Guid tenantId, Guid id);

        Task<ActionResult<UserDto>> CreateUser(Guid organizationId, Guid tenantId, UserDto userDto);

        Task<ActionResult<UserDto>> UpdateUser(Guid organizationId, Guid tenantId, Guid id, UserDto userDto);

        Task<ActionResult<UserDto[]>> BulkCreateUser(Guid organizationId, Guid tenantId, UserDto[] userDtos);
    }
}
