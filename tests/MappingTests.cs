/*
 * Tests how mapping rows entered through a slot's parameter functions become device settings,
 * keyed by parameter type and id, with the settings class chosen by the row's data type. Further
 * tests cover rows stored before the device exists, slots that refuse mapping input, a protocol
 * that sends no custom addresses, and a Generic slot loaded where a Ds100 stood.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRORA.NetworkTypes;
using PRIRORA.NetworkTypes.OSC;
using PRIRORA.OscControl.Assigner;
using PRIRORA.OscControl.Assigner.Functions;
using Xunit;

namespace PRIRORA.OscControl.Tests
{
    public class MappingTests : SlotTestBase
    {
        /// <summary>
        /// A Real Float row with id 0 and bounds 0 to 1, shared by several tests.
        /// </summary>
        private static readonly OscDeviceParameterData s_fader =
            new OscDeviceParameterData("Fader", "/fader/*", ParameterType.Real, OscDataType.Float, LedColourType.Blue, 0, 1, 0);

        [Fact]
        public void MappingRowsBecomeTheDevicesSettingsAndAreAnnounced()
        {
            var device = BuildGenericDevice();
            var announced = new List<OscGenericParameterSettingsEventArgs>();
            EventHandler<OscGenericParameterSettingsEventArgs> handler = (sender, args) => announced.Add(args);
            // ParameterSettingsChanged is static on OscDeviceSettings, so the handler is removed
            // again after the entries.
            OscDeviceSettings.ParameterSettingsChanged += handler;

            // Four Real rows go in, but Unsent has an empty address and is not sent, so with the
            // two switch-side rows the device ends with 3 + 2 = 5 settings.
            EnterRows(Generic, "OscDeviceRealParameters",
                s_fader,
                new OscDeviceParameterData("Name", "/name/*", ParameterType.Real, OscDataType.String, id: 1),
                new OscDeviceParameterData("Go", "/go", ParameterType.Real, OscDataType.None, id: 2),
                new OscDeviceParameterData("Unsent", "", ParameterType.Real, OscDataType.Float, id: 3));
            // Mute and Step both have id 0, yet their keys differ by parameter type, so neither
            // replaces the other.
            EnterRows(Generic, "OscDeviceSwitchParameters",
                new OscDeviceParameterData("Mute", "/mute/*", ParameterType.Switch, OscDataType.Integer, LedColourType.Green, 0.4f, 9.6f),
                new OscDeviceParameterData("Step", "/step", ParameterType.Delta, OscDataType.Integer, LedColourType.Green, -2.5f, 2.5f));
            OscDeviceSettings.ParameterSettingsChanged -= handler;

            var settings = device.ParameterSettings;
            Assert.Equal(5, settings.Count);
            var fader = Assert.IsType<BoundedParameterSettings<double, float>>(settings[new DeviceParameterId(ParameterType.Real, 0)]);
            Assert.Equal(("/fader/*", 0f, 1f), (fader.Address, fader.Min, fader.Max));
            // The bounds are inclusive: 1 is valid and 1.01 is not.
            Assert.True(fader.IsValid(1) && !fader.IsValid(1.01));
            Assert.IsType<StringParameterSettings>(settings[new DeviceParameterId(ParameterType.Real, 1)]);
            Assert.Equal(typeof(OscParameterSettings), settings[new DeviceParameterId(ParameterType.Real, 2)].GetType());
            // Convert.ToInt32 rounds the integer bounds to the nearest even integer on a tie.
            var mute = Assert.IsType<BoundedParameterSettings<double, int>>(settings[new DeviceParameterId(ParameterType.Switch, 0)]);
            Assert.Equal((0, 10, 10), (mute.Min, mute.Max, mute.Translator(9.6)));
            // For Step the tie rule turns -2.5 into -2 and 2.5 into 2, a narrower range than the
            // one entered.
            var step = Assert.IsType<BoundedParameterSettings<double, int>>(settings[new DeviceParameterId(ParameterType.Delta, 0)]);
            Assert.Equal((-2, 2), (step.Min, step.Max));

            // The display keeps all four real rows, Unsent included, though only three reached the
            // device.
            Assert.Equal(4, LastShown<OscParameterValueEventArgs>("OscDeviceRealParameters", Generic).ParameterData.Length);
            Assert.Equal(("Fader", LedColourType.Blue), (announced[0].ParameterSettingsByParameterId[new DeviceParameterId(ParameterType.Real, 0)].Label,
                announced[0].ParameterSettingsByParameterId[new DeviceParameterId(ParameterType.Real, 0)].Colour));
            Assert.Equal(Generic, announced[0].DeviceIndex);
            Assert.True(m_manager.ParameterDataChanged);
            m_manager.ClearParameterDataChangedFlag();
            Assert.False(m_manager.ParameterDataChanged);
        }

        [Fact]
        public void RowsStoredBeforeTheBuildReachTheDeviceOnlyWithAnAddress()
        {
            EnterRows(Generic, "OscDeviceRealParameters", s_fader,
                new OscDeviceParameterData("Unsent", null, ParameterType.Real, OscDataType.Float, id: 1));

            // Rows entered before the build are applied when the device is built, except the row
            // with a null address; the saved slot keeps both rows.
            var device = BuildGenericDevice();

            Assert.Equal("/fader/*", Assert.Single(device.ParameterSettings.Values).Address);
            Assert.Equal(2, SavedSlot(OscDeviceType.Generic).ParameterData.Count(n => n.ParameterType == ParameterType.Real));
        }

        [Fact]
        public void NonGenericSlotsRefuseMappingInputAndShowNone()
        {
            EnterIpAddress(Lisa, "127.0.0.1");
            // Clears what the displays showed so far, so the last assert sees only what the
            // refused entry showed.
            m_shown.Clear();

            EnterRows(Lisa, "OscDeviceRealParameters", s_fader);

            Assert.Equal(77, DeviceAt(Lisa).ParameterSettings.Count);
            Assert.Empty(SavedSlot(OscDeviceType.Lisa).ParameterData);
            Assert.DoesNotContain(m_shown, n => n.Name == "OscDeviceRealParameters");
        }

        [Fact]
        public void MappingsAreNotSentWhereCustomAddressesAreNotAllowed()
        {
            // Settings made directly for index 9 with the Sigma protocol, outside the manager.
            var settings = new OscDeviceSettings(9, null, new SigmaOscProtocol(), 9000, 9001, parameterData: new[] { s_fader });

            Assert.True(settings.TryBuildDevice());

            // The device is built but gets none of the rows, while the slot's stored data still
            // holds the one row.
            Assert.Empty(DeviceAt(9).ParameterSettings);
            Assert.Single(settings.GetOscDeviceData().ParameterData);
        }

        [Fact] // Issue 8: the slot's functions outlive a DS100 that stood there before
        public void AGenericSlotLoadedWhereADs100StoodTakesItsMappings()
        {
            m_manager.AddDevicesSettings(new OscDevicesData(new[] { Stored(OscDeviceType.Ds100, Generic) }));
            // Null reloads the defaults over the Ds100, and the Generic displays then show 8 real
            // and 8 switch rows.
            m_manager.AddDevicesSettings(null);
            Assert.Equal((8, 8), (LastShown<OscParameterValueEventArgs>("OscDeviceRealParameters", Generic).ParameterData.Length,
                LastShown<OscParameterValueEventArgs>("OscDeviceSwitchParameters", Generic).ParameterData.Length));
            var device = BuildGenericDevice();

            EnterRows(Generic, "OscDeviceRealParameters", s_fader);

            // Only the new row reaches the device and the display, so entering rows replaces the
            // shown set rather than adding to the eight defaults.
            Assert.Equal("/fader/*", Assert.Single(device.ParameterSettings.Values).Address);
            Assert.Equal("Fader", LastShown<OscParameterValueEventArgs>("OscDeviceRealParameters", Generic).ParameterData.Single().Label);
        }
    }
}
