/*
 * Checks LisaOscProtocol's getter addresses and table totals, and that a Lisa device built from an
 * entered address gets bounded float settings for its Real parameters.
 */
using PRIRORA.NetworkTypes.OSC;
using PRIRORA.OscControl.Assigner;
using Xunit;

namespace PRIRORA.OscControl.Tests
{
    public class LisaTests : SlotTestBase
    {
        [Fact]
        public void GetterAddressesEndInGetAndTheTablesHaveTheirTotals()
        {
            // Both the instance and the static form append /get, so /prirora/master/level gives
            // /prirora/master/level/get.
            Assert.Equal("/prirora/master/level/get", new LisaOscProtocol().GetGetterAddress("/prirora/master/level"));
            Assert.Equal("/prirora/sgrp/pmm/get", LisaOscProtocol.GetterAddressModifier("/prirora/sgrp/pmm"));
            Assert.Equal((4, 39, 1, 3), (LisaOscProtocol.TotalStringParameters, LisaOscProtocol.TotalRealParameters,
                LisaOscProtocol.TotalIntParameters, LisaOscProtocol.TotalToggleSwitchParameters));
        }

        [Fact] // Issue 5: the tables' Real and Int data types are the bounded Float and Integer
        public void LisaRealsAreBoundedByTheirTableRanges()
        {
            // The address alone builds the Lisa device, with no port entered.
            EnterIpAddress(Lisa, "127.0.0.1");
            var settings = DeviceAt(Lisa).ParameterSettings;

            var pan = Assert.IsType<BoundedParameterSettings<double, float>>(settings[LisaOscProtocol.SetChanPanReal]);
            // Pan runs from 0 to 1, while relative pan also allows negative values, from -1 to 1.
            Assert.Equal((0f, 1f), (pan.Min, pan.Max));
            var relativePan = Assert.IsType<BoundedParameterSettings<double, float>>(settings[LisaOscProtocol.SetSelectedGroupRelativePanReal]);
            Assert.Equal((-1f, 1f), (relativePan.Min, relativePan.Max));
            // An integer that is no switch or delta is not bounded.
            Assert.Equal(typeof(OscParameterSettings), settings[LisaOscProtocol.HeartbeatInt].GetType());
        }
    }
}
