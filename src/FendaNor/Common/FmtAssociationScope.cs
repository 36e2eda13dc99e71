#region Using directives


#endregion

namespace FendaNor.Common
{
    /// <summary>
    /// Control of file association scope.
    /// </summary>
    public enum FmtAssociationScope
    {
        /// <summary>
        /// Association available for current user only
        /// </summary>
        CurrentUser = 0,

        /// <summary>
        /// Association available for all users of application.
        /// </summary>
        AllUsers
    }
}
