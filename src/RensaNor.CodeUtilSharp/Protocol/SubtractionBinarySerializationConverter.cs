/*
 * Value converter for the binary serializer that subtracts the parameter on Convert and adds it
 * back on ConvertBack, working in uint.
 */
using System;
using BinarySerialization;

namespace RensaNor.CodeUtilSharp.Protocol;

internal sealed class SubtractionBinarySerializationConverter : IValueConverter
{
    public object? Convert(object? value, object? parameter, BinarySerializationContext context)
    {
        // In the default unchecked context this wraps: value 2 with parameter 5 gives 4294967293.
        return System.Convert.ToUInt32(value) - System.Convert.ToUInt32(parameter);
    }


    public object? ConvertBack(object? value, object? parameter, BinarySerializationContext context)
    {
        return System.Convert.ToUInt32(value) + System.Convert.ToUInt32(parameter);
    }
}
