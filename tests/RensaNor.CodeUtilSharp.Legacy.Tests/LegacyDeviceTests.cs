/*
 * Tests the legacy provider through a running host. Each test lists readers in CODEUTIL2_DEVICES,
 * starts a host with Readers.StartAsync, waits for the device manager to publish the matching
 * devices, and drives a feature found among a device's feature implementors. Readers.List followed
 * by Manager.Refresh changes the listed readers while the host runs. CodeUtil2 gives direct access
 * to the native calls through the handle parsed from a device's DeviceId.
 */
using System.Reactive.Linq;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using RensaNor.CodeUtilSharp.Devices;
using RensaNor.CodeUtilSharp.Devices.Features;
using RensaNor.CodeUtilSharp.Provider.Legacy;
using RensaNor.CodeUtilSharp.Provider.Relay;
using Xunit;

namespace RensaNor.CodeUtilSharp.Legacy.Tests;

public class LegacyDeviceTests
{
    /// <summary>
    /// Single throws if the device has no implementor of T or has more than one, so a duplicated
    /// feature also fails the test.
    /// </summary>
    private static T Feature<T>(IDevice device) => device.GetFeatureImplementors().OfType<T>().Single();

    /// <summary>
    /// Captures come back as MemoryStream, and the cast throws for any other stream type.
    /// </summary>
    private static byte[] Bytes(Stream stream) => ((MemoryStream)stream).ToArray();

    [Fact]
    public async Task Discovery_lists_each_reader_with_its_class_and_refresh_picks_up_a_change()
    {
        // Four entries of four kinds; the WebSocket_Port entry is served by the relay provider,
        // not the legacy one.
        await using var readers = await Readers.StartAsync(
            "Hid_Vendor=usb-a1;Hid_Keyboard=usb-a2;Serial_Port=/dev/ttyA3;WebSocket_Port=127.0.0.1");

        var found = await readers.WaitAsync(devices => devices.Count == 4);
        var vendor = found.OfType<CodeUtil2DefaultHidVendorDevice>().Single();
        Assert.Equal(CommunicationMode.UsbHid, vendor.CommunicationMode);
        Assert.Equal(CommunicationMode.UsbHid, found.OfType<CodeUtil2HidKeyboard>().Single().CommunicationMode);
        Assert.Equal(CommunicationMode.Serial, found.OfType<CodeUtil2SerialPort>().Single().CommunicationMode);
        Assert.Equal(CommunicationMode.Ip, found.OfType<RelayDevice>().Single().CommunicationMode);

        // usb-a1 stays, ttyA3 becomes ttyA4, and the keyboard and relay entries go away.
        Readers.List("Hid_Vendor=usb-a1;Serial_Port=/dev/ttyA4");
        readers.Manager.Refresh();

        var after = await readers.WaitAsync(devices => devices.Count == 2);
        // A reader still listed under the same id keeps its instance across the refresh, while the
        // changed serial port gives a new instance.
        Assert.Same(vendor, after.OfType<CodeUtil2DefaultHidVendorDevice>().Single());
        Assert.DoesNotContain(found.OfType<CodeUtil2SerialPort>().Single(), after);
        Assert.Single(after.OfType<CodeUtil2SerialPort>());
    }

    [Fact]
    public async Task A_command_is_answered_while_open_and_fails_on_a_closed_or_unknown_reader()
    {
        await using var readers = await Readers.StartAsync("Serial_Port=/dev/ttyB1");
        var serial = await readers.OpenAsync<CodeUtil2SerialPort>();
        Assert.True(await serial.IsOpen.FirstAsync());

        // The expected reply here is the command's own text, with no filter given.
        Assert.Equal("CDOPSN"u8.ToArray(), await serial.SendCommandForResponseAsync("CDOPSN", null!));

        // Data the reader sends on its own (queued here behind a capture held up in its image callback)
        // is not taken for the reply.
        using (var capturing = new ManualResetEventSlim())
        using (var release = new ManualResetEventSlim())
        using (serial.ReceivedImageDataStream.Take(1).Subscribe(_ => { capturing.Set(); release.Wait(); }))
        {
            // A serial device's DeviceId is the numeric handle that the CodeUtil2 calls take.
            var handle = nint.Parse(serial.DeviceId);
            readers.CodeUtil2.SendCommand(handle, "CDTPXEV1");
            // Waited for off this thread, which may be the reader's own after the reply above.
            Assert.True(await Task.Run(() => capturing.Wait(TimeSpan.FromSeconds(5))));
            // This is sent only after the callback is known to be blocked, so its data waits in
            // line with the reply still to come.
            readers.CodeUtil2.SendCommand(handle, "SCAN");
            // The request is made before release.Set, so it is already waiting when the held data
            // flows; its filter accepts only bytes equal to the command.
            var reply = serial.SendCommandForResponseAsync("CDOPSN", data => data.SequenceEqual("CDOPSN"u8.ToArray()));
            release.Set();
            Assert.Equal("CDOPSN"u8.ToArray(), await reply);
        }

        await serial.CloseAsync(CancellationToken.None);
        Assert.False(await serial.IsOpen.FirstAsync());
        // A command on a closed device throws CodeUtilException.
        await Assert.ThrowsAsync<CodeUtilException>(() => serial.SendCommandForResponseAsync("CDOPSN", null!));

        await serial.OpenAsync(CancellationToken.None);
        // The device is reopened and then delisted; once the manager drops it, commands on the
        // held instance throw as well.
        Readers.List("");
        readers.Manager.Refresh();
        await readers.WaitAsync(devices => devices.Count == 0);
        await Assert.ThrowsAsync<CodeUtilException>(() => serial.SendCommandForResponseAsync("CDOPSN", null!));
    }

    [Fact]
    public async Task A_serial_reader_captures_a_single_field_image_in_each_format()
    {
        await using var readers = await Readers.StartAsync("Serial_Port=/dev/ttyC1");
        var serial = await readers.OpenAsync<CodeUtil2SerialPort>();
        Assert.Empty(((IDevice)serial).GetFeatureImplementors().OfType<ICanCaptureDualFieldImage>());
        var capture = Feature<ICanCaptureImage>(serial);

        // Expected leading bytes and length for each format at a 160 by 120 field. PGM's header
        // "P5\n160 120\n255\n" is 15 bytes, followed by 19,200 one-byte pixels. BMP has a 54-byte
        // header and 480-byte rows of three bytes per pixel. JPEG starts with FF D8 and varies in
        // length, so 0 skips the length check. Raw is the 19,200 pixels alone.
        foreach (var (format, starts, length) in new[]
                 {
                     (ImageFormat.Pgm, "P5\n160 120\n255\n"u8.ToArray(), 15 + 160 * 120),
                     (ImageFormat.Jpeg, new byte[] { 0xFF, 0xD8 }, 0),
                     (ImageFormat.Bmp, "BM"u8.ToArray(), 54 + 480 * 120),
                     (ImageFormat.Raw, [], 160 * 120),
                 })
        {
            var progress = new List<int>();
            var image = Bytes(await capture.CaptureImageAsync(new Recorder<int>(progress), 40, format));

            Assert.Equal(starts, image[..starts.Length]);
            if (length > 0) Assert.Equal(length, image.Length);
            // Progress reported through Recorder starts at 0, ends at 100 and never goes down.
            Assert.Equal(0, progress[0]);
            Assert.Equal(100, progress[^1]);
            Assert.Equal(progress.Order(), progress);
        }

        // Quality values 101 and -1 are refused with ArgumentOutOfRangeException, while 40 above
        // and 0 in the next test are accepted.
        await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => capture.CaptureImageAsync(null!, 101, ImageFormat.Jpeg));
        await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => capture.CaptureImageAsync(null!, -1, ImageFormat.Jpeg));
    }

    [Fact]
    public async Task A_hid_vendor_reader_captures_the_field_asked_for()
    {
        await using var readers = await Readers.StartAsync("Hid_Vendor=usb-d1");
        var vendor = await readers.OpenAsync<CodeUtil2DefaultHidVendorDevice>();
        var capture = Feature<ICanCaptureDualFieldImage>(vendor);

        var wide = Bytes(await capture.CaptureImageAsync(null, 0, ImageField.WideField, ImageFormat.Pgm));
        var high = Bytes(await capture.CaptureImageAsync(null, 0, ImageField.HighDensity, ImageFormat.Pgm));

        // The PGM headers show the wide field at 160 by 120 and the high density field at 80 by
        // 60.
        Assert.StartsWith("P5\n160 120\n", Encoding.ASCII.GetString(wide));
        Assert.StartsWith("P5\n80 60\n", Encoding.ASCII.GetString(high));
    }

    [Fact]
    public async Task A_hid_vendor_reader_updates_its_firmware_and_a_failed_transfer_throws()
    {
        await using var readers = await Readers.StartAsync("Hid_Vendor=usb-e1");
        var update = Feature<ICanUpdateFirmware>(await readers.OpenAsync<CodeUtil2DefaultHidVendorDevice>());
        var progress = new List<IFirmwareUpdateProgress>();

        // Progress is collected only while the update runs. It must include a step strictly
        // between 0 and 100 and end with UpdateCompleted at 100.
        using (update.FirmwareUpdateProgress.Subscribe(progress.Add))
            await update.UpdateFirmwareAsync(new MemoryStream(new byte[256]), "reader.bin");

        Assert.Contains(progress, p => p.Progress is > 0 and < 100);
        Assert.IsType<UpdateCompleted>(progress[^1]);
        Assert.Equal(100, progress[^1].Progress);

        // An empty image does not install, and the error carries ErrorDidNotInstall.
        var error = await Assert.ThrowsAsync<FirmwareUpdateException>(
            () => update.UpdateFirmwareAsync(new MemoryStream(), "reader.bin"));
        Assert.Equal(UpdateFirmwareError.ErrorDidNotInstall, error.FirmwareError);
    }

    [Fact]
    public async Task A_hid_vendor_reader_installs_a_licence()
    {
        await using var readers = await Readers.StartAsync("Hid_Vendor=usb-f1");
        var vendor = await readers.OpenAsync<CodeUtil2DefaultHidVendorDevice>();

        // ToList gathers every progress value the observable emits until it completes.
        var progress = await Feature<ICanInstallLicense>(vendor).InstallLicenseAsync(new MemoryStream(new byte[99])).ToList();

        Assert.NotEmpty(progress);
        Assert.All(progress, p => Assert.InRange(p, 1, 100));
        // The licence shows up in the reader's file list with its size of 99 bytes.
        Assert.Contains("SIZE=\"99\"", readers.CodeUtil2.GetFileList(nint.Parse(vendor.DeviceId), ""));
    }

    [Fact]
    public async Task A_keyboard_reader_switches_to_vendor_mode_and_back()
    {
        await using var readers = await Readers.StartAsync("Hid_Keyboard=usb-g1");
        // The keyboard reader is found without being opened.
        var keyboard = (await readers.WaitAsync(devices => devices.Count == 1)).OfType<CodeUtil2HidKeyboard>().Single();

        await Feature<ICanSwitchToHidVendorMode>(keyboard).SwitchToHidVendorModeAsync();
        // Switching replaces the keyboard with a vendor device as the only device. That vendor
        // device is opened before switching back, and then a keyboard takes its place again.
        var vendor = (await readers.WaitAsync(devices => devices.SingleOrDefault() is CodeUtil2DefaultHidVendorDevice)).Single();

        await vendor.OpenAsync(CancellationToken.None);
        await Feature<ICanSwitchToHidKeyboardMode>(vendor).SwitchToHidKeyboardModeAsync();
        await readers.WaitAsync(devices => devices.SingleOrDefault() is CodeUtil2HidKeyboard);
    }
}
