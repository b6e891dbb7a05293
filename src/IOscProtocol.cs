using PRIRORA.NetworkTypes;

namespace PRIRORA.OscControl.Assigner
{
    /// <summary>
    /// How a device type is addressed: its defaults, what the user may not change, and the OSC
    /// addresses it brings.
    /// </summary>
    public interface IOscProtocol
    {
        OscDeviceType DeviceType { get; }
        int? DefaultIncomingPort { get; }
        int? DefaultHostRxPort { get; }
        bool IncomingPortIsReadonly { get; }
        bool HostRxPortIsReadonly { get; }
        bool DeviceNameIsReadonly { get; }
        string DefaultName { get; }
        bool CustomAddressesAllowed { get; }
        ParameterEchoBehaviour ParameterEchoBehaviour { get; }

        void PreconfigureOscAddressSettings(OscDeviceSettings oscDeviceSettings);
    }

    public enum ParameterEchoBehaviour
    {
        Always,
        Never,
        Optional
    }
}
