using System.Xml.Serialization;
using Microsoft.Extensions.Logging;

namespace RensaNor.CodeUtilSharp.Internal;

internal static class XmlParsingExtensions
{
    /// <summary>
    /// Parses the XML text as a <typeparamref name="T"/>; text that does not parse is logged and the
    /// exception rethrown.
    /// </summary>
    public static T ParseAsXml<T>(this string xml, ILogger logger)
    {
        try
        {
            using var reader = new StringReader(xml);
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader)!;
        }
        catch (InvalidOperationException e)
        {
            logger.LogError(e, "Failed to parse {Type} from {Xml}", typeof(T).Name, xml);
            throw;
        }
    }
}
