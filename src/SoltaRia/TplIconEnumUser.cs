/*
 * User template icon states with Description text; None is 0, MfrUser 1.
 */
using System.ComponentModel;

namespace SoltaRia
{
    public enum TplIconEnumUser
    {
        [Description("'None'")]
        None,

        [Description("User mfr template")]
        MfrUser,
    }
}
