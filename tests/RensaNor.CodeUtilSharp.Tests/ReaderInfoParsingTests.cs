using Microsoft.Extensions.Logging.Abstractions;
using RensaNor.CodeUtilSharp.Devices.Extensions.Parsing;
using RensaNor.CodeUtilSharp.Internal;

namespace RensaNor.CodeUtilSharp.Tests;

public class ReaderInfoParsingTests
{
    [Fact]
    public void DeviceInfoParsesFromReaderInfoXml()
    {
        const string xml = """
            <RD>
              <FW MJ="2" MN="9" BU="89" OP="op" VS="2.9.89" BV="1.0" TY="app" DV="dv" FT="ft"/>
              <CP RV="B" SN="CP123"/>
              <RR SN="R00042" ID="17" HR="3" MD="CR1500" MT="mt" IS="is" DD="2024-01-02" PN="PN-1"/>
              <QD S0="1" N1="2" RS="7" F0="f0"/>
              <TC MD="4" T1="10" T2="20" T3="30"/>
            </RD>
            """;

        var info = xml.ParseAsXml<DeviceInfo>(NullLogger.Instance);

        Assert.Equal((2, 9, 89, "2.9.89"), (info.FW.MJ, info.FW.MN, info.FW.BU, info.FW.VS));
        Assert.Equal(("B", "CP123"), (info.CP.RV, info.CP.SN));
        Assert.Equal(("R00042", 17, "CR1500", "PN-1"), (info.Hardware.SerialNumber, info.Hardware.ID, info.Hardware.Model, info.Hardware.PN));
        Assert.Equal((1, 2, 7, "f0", 0), (info.QD.S0, info.QD.N1, info.QD.RS, info.QD.F0, info.QD.L0));
        Assert.Equal((4, 30), (info.TC.MD, info.TC.T3));
    }

    [Fact]
    public void BaseInfoParsesGroupsAndLeavesMissingOnesEmpty()
    {
        const string xml = """<BT><CM CM="5" RT="rt"/><BR SN="BASE7" BA="ba"/><MI SN="MI1" MJ="3"/></BT>""";

        var info = xml.ParseAsXml<BaseInfo>(NullLogger.Instance);

        Assert.Equal(("5", "rt", ""), (info.CM.CM_, info.CM.RT, info.CM.TM));
        Assert.Equal(("BASE7", "ba"), (info.BR.SN, info.BR.BA));
        Assert.Equal(("MI1", "3"), (info.MI.SN, info.MI.MJ));
        Assert.Equal(new BaseInfo.Types.ES(), info.ES);
        Assert.Equal(info, info with { });
    }

    [Fact]
    public void FuseIdParsesAndFormats()
    {
        var wrapper = """<IM><SN FI="X" GR="g" CV="123456" CR="789"/></IM>""".ParseAsXml<FuseIdWrapper>(NullLogger.Instance);

        Assert.Equal("g", wrapper.FuseId.GR);
        Assert.Equal("34568900X", wrapper.FuseId.ToString());
    }
}
