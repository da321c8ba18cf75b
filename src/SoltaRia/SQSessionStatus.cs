/*
 * Session roles, each with display text in a Description attribute, stored as one byte.
 */
namespace SoltaRia
{
    using System.ComponentModel;

    public enum SQSessionStatus : byte
    {
        [Description("Supervisor")]
        Supervisor,

        [Description("Admin/Owner")]
        Admin,

        [Description("PowerUser")]
        PowerUser,

        [Description("User")]
        User,

        [Description("Anonymous User")]
        Anonymous,

        /// <summary>
        /// Last member, value 5, marks a status that has not been set.
        /// </summary>
        [Description("N/A - Uninitialized Status")]
        NA
    }
}
