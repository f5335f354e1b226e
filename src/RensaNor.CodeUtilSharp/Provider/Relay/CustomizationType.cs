/*
 * Customization origin; the EnumMember values give the lowercase names used in serialization.
 */
using System.Runtime.Serialization;

namespace RensaNor.CodeUtilSharp.Provider.Relay;

public enum CustomizationType
{
    [EnumMember(Value = "user")]
    User,

    [EnumMember(Value = "factory")]
    Factory
}
