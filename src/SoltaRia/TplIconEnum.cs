/*
 * Template icon states, each paired with display text in a Description attribute; members take the
 * default int values 0 through 5.
 */
using System.ComponentModel;

namespace SoltaRia
{
    public enum TplIconEnum
    {
        [Description("'None'")]
        None,

        [Description("Personal mfr template")]
        PersonalMfrPreferred,

        [Description("Company mfr template")]
        CompanyMfrPreferred,

        [Description("Mfr template")]
        Mfr,

        [Description("MfrTemplate Clicked")]
        Clicked,

        [Description("Mfr Tempate Picker")]
        Picker
    }
}
