/*
 * Maps an XML document whose root element is BT onto an immutable record tree for
 * System.Xml.Serialization.XmlSerializer. Each XmlElement-tagged property on BaseInfo holds one
 * child element, and each nested record under Types turns that element's XML attributes into
 * string properties. Every property starts as a fresh nested record or string.Empty, so an element
 * or attribute absent from the input leaves a non-null value rather than null, and callers cannot
 * tell a missing attribute from an empty one. The explicit constructors keep a public
 * parameterless one for the serializer and fix what a with expression copies.
 */
using System.Xml.Serialization;

namespace RensaNor.CodeUtilSharp.Devices.Extensions.Parsing;

// ReSharper disable InconsistentNaming
// ReSharper disable once ClassNeverInstantiated.Global
// ReSharper disable once UnusedMember.Global
/// <remarks/>
[XmlRoot("BT")]
public sealed record BaseInfo
{

    #region Public Properties

    /// <remarks/>
    [XmlElement("CM")]
    public Types.CM CM { get; init; } = new();

    /// <remarks/>
    [XmlElement("BR")]
    public Types.BR BR { get; init; } = new();

    /// <remarks/>
    [XmlElement("MI")]
    public Types.MI MI { get; init; } = new();

    /// <remarks/>
    [XmlElement("UB")]
    public Types.UB UB { get; init; } = new();

    /// <remarks/>
    [XmlElement("ST")]
    public Types.ST ST { get; init; } = new();

    /// <remarks/>
    [XmlElement("QD")]
    public Types.QD QD { get; init; } = new();

    /// <remarks/>
    [XmlElement("TS")]
    public Types.TS TS { get; init; } = new();

    /// <remarks/>
    [XmlElement("ES")]
    public Types.ES ES { get; init; } = new();

    /// <remarks/>
    [XmlElement("BM")]
    public Types.BM BM { get; init; } = new();

    #endregion Public Properties

    #region Constructors

    /// <summary>
    /// Declaring this private copy constructor in a sealed record replaces the one the compiler
    /// would synthesize, and a with expression calls it before applying its own init assignments.
    /// The property initializers still run here because this constructor does not chain to this(),
    /// so a property later added to BaseInfo but not assigned below would come out of a with
    /// expression as a fresh empty record instead of the original's value. For example, a tenth
    /// element property left out here would be reset on every copy.
    /// </summary>
    private BaseInfo(BaseInfo original)
    {
        // Only references are copied, so the copy and the original point to the same nested record
        // instances. Neither side can reassign those records' properties through ordinary code,
        // because they expose only init accessors.
        this.CM = original.CM;
        this.BR = original.BR;
        this.MI = original.MI;
        this.UB = original.UB;
        this.ST = original.ST;
        this.QD = original.QD;
        this.TS = original.TS;
        this.ES = original.ES;
        // The nine assignments match the nine XmlElement properties above, one each, and the
        // with-expression behaviour depends on the two lists staying in step.
        this.BM = original.BM;
    }

    /// <summary>
    /// Because the copy constructor is user-declared, C# generates no implicit parameterless
    /// constructor. This empty one keeps new BaseInfo() compiling and gives XmlSerializer the
    /// public parameterless constructor it needs to create the root object before filling its
    /// properties. All default values come from the property initializers, which run here as well.
    /// </summary>
    public BaseInfo()
    {
    }
    #endregion Constructors

    /// <summary>
    /// Holds one sealed record per child element of BT; none carries XmlRoot, so its XML name comes
    /// from the XmlElement attribute on the matching BaseInfo property, and each property's
    /// XmlAttribute gives the attribute name read from that element. Attribute names repeat across
    /// types, such as SN in BR and MI or HW in MI and ES, without clashing because each is scoped
    /// to its own element. CM names its property CM_ since C# forbids a member with its enclosing
    /// type's name, while XmlAttribute("CM") keeps the XML name unchanged. All values stay raw
    /// strings; no parsing or validation happens here.
    /// </summary>
    public static class Types
    {
        /// <remarks/>
        public sealed record CM
        {

            /// <remarks/>
            [XmlAttribute("CM")]
            public string CM_ { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("RT")]
            public string RT { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("TM")]
            public string TM { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("LB")]
            public string LB { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("RD")]
            public string RD { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("VB")]
            public string VB { get; init; } = string.Empty;
        }

        /// <remarks/>
        public sealed record BR
        {

            /// <remarks/>
            [XmlAttribute("SN")]
            public string SN { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("AN")]
            public string AN { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("BA")]
            public string BA { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("DD")]
            public string DD { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("BO")]
            public string BO { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("SD")]
            public string SD { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("CP")]
            public string CP { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("TP")]
            public string TP { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("LT")]
            public string LT { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("PD")]
            public string PD { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("PR")]
            public string PR { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("LL")]
            public string LL { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("BM")]
            public string BM { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("QV")]
            public string QV { get; init; } = string.Empty;
        }

        /// <remarks/>
        public sealed record MI
        {

            /// <remarks/>
            [XmlAttribute("SN")]
            public string SN { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("CV")]
            public string CV { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("MJ")]
            public string MJ { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("MN")]
            public string MN { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("BV")]
            public string BV { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("OP")]
            public string OP { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("VS")]
            public string VS { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("IS")]
            public string IS { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("FT")]
            public string FT { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("MD")]
            public string MD { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("MT")]
            public string MT { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("HW")]
            public string HW { get; init; } = string.Empty;
        }

        /// <remarks/>
        public sealed record UB
        {

            /// <remarks/>
            [XmlAttribute("MF")]
            public string MF { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("PN")]
            public string PN { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("FS")]
            public string FS { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("PD")]
            public string PD { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("KL")]
            public string KL { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("IC")]
            public string IC { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("IS")]
            public string IS { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("RL")]
            public string RL { get; init; } = string.Empty;
        }

        /// <remarks/>
        public sealed record ST
        {

            /// <remarks/>
            [XmlAttribute("IC")]
            public string IC { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("DC")]
            public string DC { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("AC")]
            public string AC { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("FC")]
            public string FC { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("SP")]
            public string SP { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("SE")]
            public string SE { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("PC")]
            public string PC { get; init; } = string.Empty;
        }

        /// <remarks/>
        public sealed record QD
        {

            /// <remarks/>
            [XmlAttribute("WT")]
            public string WT { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("PG")]
            public string PG { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("QP")]
            public string QP { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("ET")]
            public string ET { get; init; } = string.Empty;
        }

        /// <remarks/>
        public sealed record TS
        {

            /// <remarks/>
            [XmlAttribute("OW")]
            public string OW { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("OR")]
            public string OR { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("OG")]
            public string OG { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("OB")]
            public string OB { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("MR")]
            public string MR { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("MG")]
            public string MG { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("NR")]
            public string NR { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("NG")]
            public string NG { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("AR")]
            public string AR { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("AG")]
            public string AG { get; init; } = string.Empty;
        }

        /// <remarks/>
        public sealed record ES
        {

            /// <remarks/>
            [XmlAttribute("VS")]
            public string VS { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("HW")]
            public string HW { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("HD")]
            public string HD { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("HA")]
            public string HA { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("HC")]
            public string HC { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("HU")]
            public string HU { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("HL")]
            public string HL { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("HF")]
            public string HF { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("BC")]
            public string BC { get; init; } = string.Empty;
        }

        /// <remarks/>
        public sealed record BM
        {

            /// <remarks/>
            [XmlAttribute("TD")]
            public string TD { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("SD")]
            public string SD { get; init; } = string.Empty;

            /// <remarks/>
            [XmlAttribute("CD")]
            public string CD { get; init; } = string.Empty;
        }
    }
}
