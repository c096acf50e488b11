/*
 * Action entity, unique by Value through the context's index, linked to the roles that also list
 * it among their actions.
 */
using System;
using System.Collections.Generic;

namespace PermissionService.Model
{
    public class Action
    {
        public Action(Guid id, string value)
        {
            Id = id;
            Value = value;
        }

        public Guid Id { get; set; }
        public string Value { get; set; }
        public List<Role> Roles { get; set; }
    }
}
