using System;

namespace MivoTec.Common
{
    /// <summary>
    /// Type of check to perform when authorizing user
    /// </summary>
    public enum UserCheckType
    {
        /// <summary>
        /// Check the user
        /// </summary>
        User,

        /// <summary>
        /// Check the user's group
        /// </summary>
        Group,

        /// <summary>
        /// Pull the permission group of the user and perform the action
        /// </summary>
        PermissionGroup
    }

}
