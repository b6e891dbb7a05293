/*
 * Protocol descriptors that OscDeviceSettingsManager creates per device type. Each reports its
 * type, default name and default ports, which fields are read-only, whether custom addresses are
 * allowed and how parameters are echoed. Auto-properties with no initializer keep the C# defaults:
 * null for ports and false for flags.
 */
using PRIRORA.NetworkTypes;
using PRIRORA.NetworkTypes.OSC;
using PRIRORA.OscControl.ParameterIds;

namespace PRIRORA.OscControl.Assigner
{
    /// <summary>
    /// The only protocol here with default ports and a read-only name and ports, so DS100 slots use
    /// fixed values; echo is Always.
    /// </summary>
    public class Ds100OscProtocol : IOscProtocol
    {
        public OscDeviceType DeviceType { get; } = OscDeviceType.Ds100;
        public int? DefaultIncomingPort { get; } = 50010;
        public int? DefaultHostRxPort { get; } = 50011;
        public bool IncomingPortIsReadonly { get; } = true;
        public bool HostRxPortIsReadonly { get; } = true;
        public bool DeviceNameIsReadonly { get; } = true;
        public string DefaultName { get; } = "DS100";

        /// <summary>
        /// X and Y both use ObjectPosition and differ in alias number, 0 and 1, and in position
        /// index.
        /// </summary>
        public static readonly AliasedDeviceParameterId XPosition =
            new AliasedDeviceParameterId(ParameterType.ObjectPosition, 0, (int) ObjectPositionParameterIndex.X);

        public static readonly AliasedDeviceParameterId YPosition =
            new AliasedDeviceParameterId(ParameterType.ObjectPosition, 1, (int) ObjectPositionParameterIndex.Y);

        /// <summary>
        /// Spread shares the ObjectPosition type but is a DeltaParameterId with no alias number.
        /// </summary>
        public static readonly DeltaParameterId Spread =
            new DeltaParameterId(ParameterType.ObjectPosition, (int) ObjectPositionParameterIndex.Spread);

        public static readonly DeviceParameterId Delay = new DeviceParameterId(ParameterType.ObjectDelay, 0);

        /// <summary>
        /// Has no initializer, so it is false and DS100 takes no custom addresses.
        /// </summary>
        public bool CustomAddressesAllowed { get; }

        public ParameterEchoBehaviour ParameterEchoBehaviour => ParameterEchoBehaviour.Always;

        /// <summary>
        /// Empty, as in all four protocols here, so no address settings are preset.
        /// </summary>
        public void PreconfigureOscAddressSettings(OscDeviceSettings oscDeviceSettings)
        {
        }
    }

    /// <summary>
    /// Generic alone allows custom addresses and leaves echo Optional; its ports and name stay
    /// editable.
    /// </summary>
    internal sealed class GenericOscProtocol : IOscProtocol
    {
        public bool CustomAddressesAllowed { get; } = true;
        public string DefaultName { get; } = "Generic OSC";
        /// <summary>
        /// AddressPrefix is declared only on Generic, and its value is empty.
        /// </summary>
        public string AddressPrefix { get; } = string.Empty;

        public OscDeviceType DeviceType => OscDeviceType.Generic;
        public int? DefaultIncomingPort { get; }
        public int? DefaultHostRxPort { get; }
        public bool IncomingPortIsReadonly { get; }
        public bool HostRxPortIsReadonly { get; }
        public bool DeviceNameIsReadonly { get; }

        public ParameterEchoBehaviour ParameterEchoBehaviour => ParameterEchoBehaviour.Optional;

        public void PreconfigureOscAddressSettings(OscDeviceSettings oscDeviceSettings)
        {
        }
    }

    /// <summary>
    /// Like Generic, Sigma has no default ports and nothing read-only, but it takes no custom
    /// addresses and never echoes parameters.
    /// </summary>
    internal sealed class SigmaOscProtocol : IOscProtocol
    {
        public bool CustomAddressesAllowed { get; }
        public string DefaultName { get; } = "Sigma";

        public OscDeviceType DeviceType => OscDeviceType.Sigma;
        public int? DefaultIncomingPort { get; }
        public int? DefaultHostRxPort { get; }
        public bool IncomingPortIsReadonly { get; }
        public bool HostRxPortIsReadonly { get; }
        public bool DeviceNameIsReadonly { get; }

        public ParameterEchoBehaviour ParameterEchoBehaviour => ParameterEchoBehaviour.Never;

        public void PreconfigureOscAddressSettings(OscDeviceSettings oscDeviceSettings)
        {
        }
    }

    /// <summary>
    /// Shaped like Sigma: no default ports, nothing read-only, no custom addresses, no echo.
    /// </summary>
    internal sealed class SpacemapOscProtocol : IOscProtocol
    {
        public bool CustomAddressesAllowed { get; }
        public string DefaultName { get; } = "SpaceMap";

        public OscDeviceType DeviceType => OscDeviceType.SpaceMap;
        public int? DefaultIncomingPort { get; }
        public int? DefaultHostRxPort { get; }
        public bool IncomingPortIsReadonly { get; }
        public bool HostRxPortIsReadonly { get; }
        public bool DeviceNameIsReadonly { get; }

        public ParameterEchoBehaviour ParameterEchoBehaviour => ParameterEchoBehaviour.Never;

        public void PreconfigureOscAddressSettings(OscDeviceSettings oscDeviceSettings)
        {
        }
    }
}
