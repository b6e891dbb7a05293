/*
 * Tests how the manager and device layer start and hold their slots. The tests cover what
 * initialising resets, the default slot values and their display updates, and saving and
 * reloading. They also cover loading rows with an unknown type, how three stored rows are
 * rearranged into four slots, and the type-changed event. Each test relies on the base constructor
 * to restore the default slots first. The orderings asserted here show that Lisa is slot 2 and
 * Generic is slot 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRORA.GenericFunctions;
using PRIRORA.NetworkTypes;
using PRIRORA.NetworkTypes.OSC;
using PRIRORA.OscControl.Assigner;
using PRIRORA.OscControl.Assigner.Functions;
using Xunit;

namespace PRIRORA.OscControl.Tests
{
    public class StartAndSlotTests : SlotTestBase
    {
        [Fact]
        public void InitialiseSetsUpAnEmptyDeviceLayerOnPort16004WithDiagnosticsOnStandardError()
        {
            // A device is built first, so that the second initialise can be seen removing it.
            BuildGenericDevice();

            OscInitialiser.Instance.Initialise();

            Assert.Equal(16004, OscDevices.Instance.Port);
            Assert.Null(DeviceAt(Generic));
            // An unknown index is reported on standard error instead of throwing.
            Assert.Contains("Invalid index.", StandardErrorOf(() => m_manager.GetTypeOfDeviceAtIndex(7)));
        }

        [Fact]
        public void DefaultSlotsHaveTheirProtocolsValuesAndReachTheDisplays()
        {
            // Loaded again because the constructor's load ran before recording began; only this
            // call's display updates are in m_shown.
            m_manager.AddDevicesSettings(null);

            var slots = m_manager.GetDevicesSettings().OscDevices.OrderBy(n => n.DeviceIndex).ToArray();
            Assert.Equal(new[] { OscDeviceType.Sigma, OscDeviceType.Lisa, OscDeviceType.SpaceMap, OscDeviceType.Generic },
                slots.Select(n => n.DeviceType));
            Assert.Equal(new[] { "Sigma", "L-ISA", "SpaceMap", "Generic OSC" }, slots.Select(n => n.Name));
            // Only slot 2 has ports by default, and the other slots hold null.
            Assert.Equal(new int?[] { null, 8811, null, null }, slots.Select(n => n.IncommingPort));
            Assert.Equal(new int?[] { null, 8880, null, null }, slots.Select(n => n.HostRxPort));
            Assert.Equal(new[] { false, false, false, true }, slots.Select(n => n.EchoParametersToDevice));
            Assert.Equal(8, slots[3].ParameterData.Count(n => n.ParameterType == ParameterType.Real));
            Assert.Equal(8, slots[3].ParameterData.Count(n => n.ParameterType == ParameterType.Switch));

            Assert.Equal("L-ISA", LastShown<TextValueEventArgs>("OscDeviceName", Lisa).TxtValue);
            Assert.Equal(8880, LastShown<IntValueEventArgs>("OscDeviceHostRxPort", Lisa).IntValue);
            Assert.Equal(8, LastShown<OscParameterValueEventArgs>("OscDeviceSwitchParameters", Generic).ParameterData.Length);
            // The IP settings list is recorded under index 0. Its entries number the slots from 1
            // to 4, and a null port appears as an empty string.
            var list = LastShown<OscDevicesIpSettingsValueEventArgs>("OscDevicesIpSettings", 0).Settings;
            Assert.Equal(new[] { 1, 2, 3, 4 }, list.Select(n => n.Index));
            Assert.Equal(new[] { "", "8811", "", "" }, list.Select(n => n.IncomingPort));
        }

        [Fact]
        public void SavedSettingsHoldEverySlotAndCanBeTakenByType()
        {
            // Entering only an address still leaves four saved slots, with one per default type.
            EnterIpAddress(Lisa, "127.0.0.1");

            Assert.Equal(4, m_manager.GetDevicesSettings().OscDevices.Length);
            var lisa = SavedSlot(OscDeviceType.Lisa);
            Assert.Equal((Lisa, "L-ISA", "127.0.0.1", 8811), (lisa.DeviceIndex, lisa.Name, lisa.IpAddress, lisa.IncommingPort));
            // A type with no slot yields an empty array rather than null.
            Assert.Empty(m_manager.GetSettingsOfDeviceType(OscDeviceType.Ds100).OscDevices);
        }

        [Fact] // Issue 5: an L-ISA slot, stored as the VCC type, finds its protocol on load
        public void ReloadingTheSavedSettingsKeepsTheLisaSlot()
        {
            EnterIpAddress(Lisa, "127.0.0.1");

            // Round trip: the manager's own saved output is fed back in as input. The reloaded
            // slot must keep its type, name and ports, and its device must carry 77 parameter
            // settings.
            m_manager.AddDevicesSettings(m_manager.GetDevicesSettings());

            Assert.Equal(OscDeviceType.Lisa, m_manager.GetTypeOfDeviceAtIndex(Lisa));
            var lisa = SavedSlot(OscDeviceType.Lisa);
            Assert.Equal(("L-ISA", 8811, 8880), (lisa.Name, lisa.IncommingPort, lisa.HostRxPort));
            Assert.Equal(77, DeviceAt(Lisa).ParameterSettings.Count);
        }

        [Fact]
        public void LoadingReplacesEverySlotAndSkipsAnUnknownDeviceType()
        {
            EnterIpAddress(Lisa, "127.0.0.1");
            // The device is enabled before loading, so the next assertion can show that loading
            // disables it.
            m_functions.GetDeviceEnabledFunction(Lisa).ReceiveInput(new SwitchValueEventArgs(SwitchEventType.On));
            var oldLisaDevice = DeviceAt(Lisa);
            var row = new OscDeviceParameterData("Fader", "/fader", ParameterType.Real, OscDataType.Float);

            // Standard error is captured because type 99 is reported there rather than thrown, and
            // the remaining rows are still loaded.
            string errors = StandardErrorOf(() => m_manager.AddDevicesSettings(new OscDevicesData(new[]
            {
                Stored(OscDeviceType.Generic, 1, 9000, 9001, new[] { row }),
                Stored(OscDeviceType.Ds100, 2),
                Stored((OscDeviceType) 99, 3),
                Stored(OscDeviceType.Sigma, 4)
            })));

            Assert.Contains("Could not find an IOscProtocol for device type 99", errors);
            Assert.False(oldLisaDevice.Enabled);
            // Loading replaces slot 2's device object instead of reusing the old one.
            Assert.NotSame(oldLisaDevice, DeviceAt(2));
            // The unknown type leaves slot 3 NotSet, and every other row keeps its stored type and
            // index.
            Assert.Equal(new[] { OscDeviceType.Generic, OscDeviceType.Ds100, OscDeviceType.NotSet, OscDeviceType.Sigma },
                new[] { 1, 2, 3, 4 }.Select(m_manager.GetTypeOfDeviceAtIndex));
            Assert.Equal("/fader", Assert.Single(DeviceAt(1).ParameterSettings.Values).Address);
            // The Ds100 row was stored with no ports, yet its device gets incoming port 50010. The
            // Sigma row at slot 4, also stored without ports, gets no device at all.
            Assert.Equal((ushort?) 50010, DeviceAt(2).IncomingPort);
            Assert.Null(DeviceAt(4));
        }

        [Fact]
        public void ThreeStoredDevicesMoveGenericToSlotFourAndAddSpaceMapAtThree()
        {
            // Only three rows are stored, with Generic at index 3.
            m_manager.AddDevicesSettings(new OscDevicesData(new[]
            {
                Stored(OscDeviceType.Sigma, 1),
                Stored(OscDeviceType.Lisa, 2),
                Stored(OscDeviceType.Generic, 3, 9000, 9001)
            }));

            Assert.Equal(new[] { OscDeviceType.Sigma, OscDeviceType.Lisa, OscDeviceType.SpaceMap, OscDeviceType.Generic },
                new[] { 1, 2, 3, 4 }.Select(m_manager.GetTypeOfDeviceAtIndex));
            // The Generic row's ports follow it to slot 4, and the slot 3 inserted by the loader
            // has no device.
            Assert.Equal((ushort?) 9000, DeviceAt(Generic).IncomingPort);
            Assert.Null(DeviceAt(3));
        }

        [Fact]
        public void DeviceTypeIsReadByIndexAndAChangeIsAnnounced()
        {
            var changes = new List<OscDeviceTypeEventArgs>();
            EventHandler<OscDeviceTypeEventArgs> handler = (sender, args) => changes.Add(args);
            m_manager.DeviceTypeChanged += handler;

            // The event is raised before this call returns, so changes is filled before the
            // handler is removed. Removing the handler matters because the manager outlives this
            // test.
            m_manager.HandleDeviceTypeChanged(Lisa);
            m_manager.DeviceTypeChanged -= handler;

            Assert.Equal((Lisa, OscDeviceType.Lisa), (changes[0].DeviceIndex, changes[0].DeviceType));
            Assert.Equal(OscDeviceType.SpaceMap, m_manager.GetTypeOfDeviceAtIndex(3));
            // An index past the four slots reads as NotSet.
            Assert.Equal(OscDeviceType.NotSet, m_manager.GetTypeOfDeviceAtIndex(5));
        }
    }
}
