/*
 * Comparison operators for alert criteria, each with a Description attribute giving its readable
 * name.
 */
using System.ComponentModel;

namespace Gidget.Enums
{
    public enum CriteriaOperators
    {
        [Description("Equals")]
        EQ,
        [Description("Not Equals")]
        NE,
        [Description("Greater Than")]
        GT,
        [Description("Less Than")]
        LT,
        [Description("Greater Than Or Equal")]
        GTE,
        [Description("Less Than Or Equal")]
        LTE
    }
}
