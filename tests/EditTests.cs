/*
 * Tests how values entered through a slot's functions build, update and announce its device. Each
 * test drives inputs with SlotTestBase helpers such as EnterIpAddress and EnterPort. It then
 * checks up to three views, which can differ from one another: the registered device from
 * DeviceAt, the stored slot from SavedSlot, and the last display value from LastShown.
 */
using System;
using System.Collections.Generic;
using System.Net;
using PRIRORA.GenericFunctions;
using PRIRORA.NetworkTypes;
using PRIRORA.NetworkTypes.OSC;
using PRIRORA.OscControl.Assigner;
using PRIRORA.OscControl.Assigner.Functions;
using Xunit;

namespace PRIRORA.OscControl.Tests
{
    public class EditTests : SlotTestBase
    {
        [Fact]
        public void EnteringTheLisaAddressBuildsRegistersAndAnnouncesItsDevice()
        {
            var announced = new List<OscDeviceAddedEventArgs>();
            EventHandler<OscDeviceAddedEventArgs> handler = (sender, args) => announced.Add(args);
            // The handler is removed in finally, so the singleton keeps no subscriber from this
            // test even when an entry throws.
            OscDeviceRegistrationHandler.Instance.DeviceAdded += handler;
            try
            {
                EnterIpAddress(Lisa, "127.0.0.1");
                // Only the incoming port is entered; the host receive port 8880 checked below
                // comes from the Lisa slot itself.
                EnterPort(Lisa, "OscDeviceIncomingPort", 9100);
            }
            finally
            {
                OscDeviceRegistrationHandler.Instance.DeviceAdded -= handler;
            }

            var device = DeviceAt(Lisa);
            Assert.Equal((77, 12), (device.ParameterSettings.Count, device.ParameterLinks.Count));
            Assert.Equal(("L-ISA", IPAddress.Loopback, "*"), (device.Name, device.IpAddress, device.ChannelNumberPlaceholder));
            Assert.Equal(((ushort?) 9100, (ushort?) 8880), (device.IncomingPort, device.HostRxPort));
            // Exactly one announcement for two inputs, because the port edit after the build
            // updates the device rather than adding another.
            var added = Assert.Single(announced);
            Assert.Equal((device, OscDeviceType.Lisa), (added.Device, added.DeviceType));
            Assert.Equal("9100", LastShown<OscDevicesIpSettingsValueEventArgs>("OscDevicesIpSettings", 0).Settings[1].IncomingPort);
        }

        [Fact]
        public void TheDeviceIsBuiltOnceBothPortsAreKnownAndLaterEditsUpdateIt()
        {
            EnterIpAddress(Generic, "127.0.0.1");
            EnterPort(Generic, "OscDeviceIncomingPort", 9000);
            Assert.Null(DeviceAt(Generic));

            EnterPort(Generic, "OscDeviceHostRxPort", 9001);
            var device = DeviceAt(Generic);
            EnterName(Generic, "Desk");
            // The device refuses this text and keeps the loopback address, but the slot still
            // stores it, as the last assert checks.
            EnterIpAddress(Generic, "not an address");
            EnterPort(Generic, "OscDeviceHostRxPort", 9002);

            // The same instance after the name, address and port edits, so edits update the built
            // device instead of replacing it.
            Assert.Same(device, DeviceAt(Generic));
            Assert.Equal(("Desk", IPAddress.Loopback, (ushort?) 9002), (device.Name, device.IpAddress, device.HostRxPort));
            Assert.Equal("not an address", SavedSlot(OscDeviceType.Generic).IpAddress);
        }

        [Fact]
        public void ADeviceAlreadyRegisteredAtTheIndexIsReused()
        {
            // The empty address text leaves this device without an address; the asserts show its
            // ports 1 and 2, its placeholder # and its echo setting overwritten by the build.
            var registered = new TranslatingOscDevice("Console's own", "", 1, 2, "#");
            OscDevices.Instance.RegisterDevice(registered, Generic);

            var device = BuildGenericDevice();

            Assert.Same(registered, device);
            Assert.Equal((IPAddress.Loopback, (ushort?) 9000, (ushort?) 9001, "*", true),
                (device.IpAddress, device.IncomingPort, device.HostRxPort, device.ChannelNumberPlaceholder, device.EchoParameters));
        }

        [Fact]
        public void ReadOnlyInputsAndPortsThatAreNoUdpPortAreRefused()
        {
            EnterName(Lisa, "Renamed");
            EnterPort(Lisa, "OscDeviceHostRxPort", 9000);
            EnterPort(Lisa, "OscDeviceIncomingPort", 9100);
            // 65536 is above the largest UDP port and -1 is below zero, so both are refused and
            // the Generic ports stay null.
            EnterPort(Generic, "OscDeviceIncomingPort", 65536);
            EnterPort(Generic, "OscDeviceHostRxPort", -1);

            var lisa = SavedSlot(OscDeviceType.Lisa);
            // Name and host receive port are fixed for Lisa, while its incoming port takes the
            // entered 9100.
            Assert.Equal(("L-ISA", 9100, 8880), (lisa.Name, lisa.IncommingPort, lisa.HostRxPort));
            var generic = SavedSlot(OscDeviceType.Generic);
            Assert.Equal(((int?) null, (int?) null), (generic.IncommingPort, generic.HostRxPort));

            // Loads a Ds100 slot at the Generic index, where name and both ports are all fixed, so
            // the three entries below change nothing.
            m_manager.AddDevicesSettings(new OscDevicesData(new[] { Stored(OscDeviceType.Ds100, Generic) }));
            EnterName(Generic, "Renamed");
            EnterPort(Generic, "OscDeviceIncomingPort", 1);
            EnterPort(Generic, "OscDeviceHostRxPort", 2);

            var ds100 = SavedSlot(OscDeviceType.Ds100);
            Assert.Equal(("DS100", 50010, 50011), (ds100.Name, ds100.IncommingPort, ds100.HostRxPort));
        }

        [Fact]
        public void SwitchesEnableTheDeviceAndSetEchoWhereTheProtocolAllowsIt()
        {
            var device = BuildGenericDevice();
            var enabled = m_functions.GetDeviceEnabledFunction(Generic);
            var echo = m_functions.GetParameterEchoFunction(Generic);

            enabled.ReceiveInput(new SwitchValueEventArgs(SwitchEventType.On));
            Assert.True(device.Enabled);
            // Toggle flips the state, and the display shows the result, Off, rather than Toggle.
            enabled.ReceiveInput(new SwitchValueEventArgs(SwitchEventType.Toggle));
            Assert.False(device.Enabled);
            Assert.Equal(SwitchEventType.Off, LastShown<SwitchValueEventArgs>("OscDeviceEnabled", Generic).SwitchValue);
            // The slot table shows the change as well; in these tests the Generic slot is row 3.
            Assert.False(LastShown<OscDevicesIpSettingsValueEventArgs>("OscDevicesIpSettings", 0).Settings[3].Enabled);

            echo.ReceiveInput(new SwitchValueEventArgs(SwitchEventType.Off));
            Assert.False(device.EchoParameters);
            echo.ReceiveInput(new SwitchValueEventArgs(SwitchEventType.Toggle));
            Assert.True(device.EchoParameters);
            Assert.Equal(SwitchEventType.On, LastShown<SwitchValueEventArgs>("OscDeviceParameterEcho", Generic).SwitchValue);
        }

        [Fact]
        public void EchoStaysOffForLisaAndOnForDs100()
        {
            m_functions.GetParameterEchoFunction(Lisa).ReceiveInput(new SwitchValueEventArgs(SwitchEventType.On));
            Assert.False(SavedSlot(OscDeviceType.Lisa).EchoParametersToDevice);

            m_manager.AddDevicesSettings(new OscDevicesData(new[] { Stored(OscDeviceType.Ds100, Generic) }));
            // For Ds100, neither Toggle nor Off turns echo off, either in the stored slot or on
            // the device.
            m_functions.GetParameterEchoFunction(Generic).ReceiveInput(new SwitchValueEventArgs(SwitchEventType.Toggle));
            m_functions.GetParameterEchoFunction(Generic).ReceiveInput(new SwitchValueEventArgs(SwitchEventType.Off));
            Assert.True(SavedSlot(OscDeviceType.Ds100).EchoParametersToDevice);
            Assert.True(DeviceAt(Generic).EchoParameters);
        }

        [Fact]
        public void TheLocalAddressReachesBuiltAndLaterDevicesAndABadTextChangesNothing()
        {
            m_manager.UpdateLocalIp("::1");
            var generic = BuildGenericDevice();

            // Set after the Generic device is built and before the Lisa one, so the asserts show
            // this address reaching both, replacing the earlier ::1.
            m_manager.UpdateLocalIp("127.0.0.1");
            EnterIpAddress(Lisa, "127.0.0.1");
            // A bad address text keeps the previous local address and writes an error line to
            // standard error, which StandardErrorOf captures.
            string errors = StandardErrorOf(() => m_manager.UpdateLocalIp("not an address"));

            Assert.Equal(IPAddress.Loopback, generic.LocalIpAddress);
            Assert.Equal(IPAddress.Loopback, DeviceAt(Lisa).LocalIpAddress);
            Assert.Equal(IPAddress.Loopback, m_manager.LocalIpAddress);
            Assert.Contains("Invalid IP address string: not an address", errors);
        }

        [Fact]
        public void TheLocalAddressCanBeSetWhileTheSlotsAreLoaded()
        {
            // Loads the default slots 50000 times on a worker thread while this thread keeps
            // setting the local address, so the two run at the same time.
            var loading = System.Threading.Tasks.Task.Run(() =>
            {
                for (int n = 0; n < 50000; n++)
                {
                    m_manager.AddDevicesSettings(null);
                }
            });

            while (!loading.IsCompleted)
            {
                m_manager.UpdateLocalIp("127.0.0.1");
            }

            // Wait rethrows, wrapped in an AggregateException, anything the loading thread threw,
            // so a clash between the two calls fails the test.
            loading.Wait();
        }
    }
}
