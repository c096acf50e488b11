using System;
using System.Collections.Generic;

namespace PermissionService.RolePolicy
{
    /// <summary>
    /// This class encapsulates the scheme of
    /// <paramref name="service"/>/<paramref name="organizationid"/>/<paramref name="tenantid"/>/<paramref name="servicespecificresource"/> used
    /// by the platform. This can be used to deconstruct, construct or validate strings under this scheme.
    /// </summary>
    /// <example>
    /// <code>
    /// Resource resource = new ("orchestrator", organizationid, tenantid, "folder/*");
    /// </code>
    /// </example>
    public class Resource {
        protected List<string> _deconstruction;

        /// <summary>
        /// Index 0 is the service, 1 the organization and 2 the tenant. An index past the end
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public string this[int index] {
            get { return _deconstruction[index]; }
            set { _deconstruction[index] = value; }
        }

        public Resource(params string[] fields) {
            _deconstruction = new List<string>(fields);
        }

        public override string ToString() {
            return String.Join('/', _deconstruction);
        }

        public static Resource FromString(string resource) {
            if (resource.Contains('*') && resource.IndexOf('*') != resource.Length - 1)
            {
                throw new FormatException("Resources cannot contain '*' except at the end");
            }
            // The number of segments is not checked, and empty segments are kept. For example,
            // "a//b" gives three fields.
            string[] split = resource.Split('/');
            return new Resource() { _deconstruction = new List<string>(split) };
        }
    }
}
