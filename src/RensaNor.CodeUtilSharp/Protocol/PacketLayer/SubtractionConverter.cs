using System;
using BinarySerialization;

namespace RensaNor.CodeUtilSharp.Protocol.PacketLayer;

/// <summary>
/// Custom converter used during serialization.
/// Value may be subtracted by  "parameter"
/// </summary>
public sealed class SubtractionConverter : IValueConverter
{
    /// <summary>
    /// performs the subtraction "parameter" from value, can be reversed with ConvertBack
    /// </summary>
    /// <param name="value"></param>
    /// <param name="parameter"></param>
    /// <param name="context"></param>
    /// <returns></returns>
    public object Convert(object value, object? parameter, BinarySerializationContext context)
    {
        // Unsigned arithmetic: a parameter larger than the value wraps around unless checked
        // arithmetic is on. The result is always a boxed uint, whatever type came in.
        return System.Convert.ToUInt32(value) - System.Convert.ToUInt32(parameter);
    }


    /// <summary>
    /// performs the addition "parameter" to value, so original can be regained from the converted form
    /// </summary>
    /// <param name="value"></param>
    /// <param name="parameter"></param>
    /// <param name="context"></param>
    /// <returns></returns>
    public object ConvertBack(object value, object? parameter, BinarySerializationContext context)
    {
        // Reverses Convert. For example, 6 with parameter 4 gives 10 again. A sum above
        // uint.MaxValue wraps in the same way.
        return System.Convert.ToUInt32(value) + System.Convert.ToUInt32(parameter);
    }
}
