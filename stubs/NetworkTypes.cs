// Stands in for the maker's PRIRORA.NetworkTypes library, which can't be had here.
namespace PRIRORA.NetworkTypes
{
    public enum ParameterType
    {
        None,
        Real,
        Switch,
        Delta,
        ToggleSwitch,
        Int,
        String,
        Bitfield,
        ObjectPosition,
        ObjectDelay,
        // A surface row is a real parameter and a spill row a switch parameter.
        SurfaceRow = Real,
        SpillRow = Switch
    }

    public enum LedColourType
    {
        None,
        Off,
        White,
        Blue,
        Green
    }

    public enum OscDeviceType
    {
        NotSet,
        Sigma,
        Lisa,
        SpaceMap,
        Generic,
        Ds100,
        // VCC is the L-ISA device under another name.
        VCC = Lisa
    }

    /// <summary>
    /// Two ids are equal when their parameter type and id are, whatever kind of id they are.
    /// </summary>
    public class DeviceParameterId
    {
        public DeviceParameterId(ParameterType parameterType, int id)
        {
            ParameterType = parameterType;
            Id = id;
        }

        public ParameterType ParameterType { get; }
        public int Id { get; }

        public override bool Equals(object obj)
        {
            return obj is DeviceParameterId other && other.ParameterType == ParameterType && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return ((int) ParameterType * 397) ^ Id;
        }
    }

    public class DeltaParameterId : DeviceParameterId
    {
        public DeltaParameterId(ParameterType parameterType, int id) : base(parameterType, id)
        {
        }
    }

    public class BitfieldDeviceParameterId : DeviceParameterId
    {
        public BitfieldDeviceParameterId(int bitFieldMask, int ordinal) : base(ParameterType.Bitfield, ordinal)
        {
            BitFieldMask = bitFieldMask;
        }

        public int BitFieldMask { get; }
    }

    public class OscDeviceData
    {
        public OscDeviceData(
            string name,
            string ipAddress,
            int? incommingPort,
            int? hostRxPort,
            bool echoParametersToDevice,
            bool deviceEnabled,
            OSC.OscDeviceParameterData[] parameterData,
            OscDeviceType deviceType,
            int deviceIndex)
        {
            Name = name;
            IpAddress = ipAddress;
            IncommingPort = incommingPort;
            HostRxPort = hostRxPort;
            EchoParametersToDevice = echoParametersToDevice;
            DeviceEnabled = deviceEnabled;
            ParameterData = parameterData;
            DeviceType = deviceType;
            DeviceIndex = deviceIndex;
        }

        public string Name { get; }
        public string IpAddress { get; }
        public int? IncommingPort { get; }
        public int? HostRxPort { get; }
        public bool EchoParametersToDevice { get; }
        public bool DeviceEnabled { get; }
        public OSC.OscDeviceParameterData[] ParameterData { get; }
        public OscDeviceType DeviceType { get; }
        public int DeviceIndex { get; }
    }

    public class OscDevicesData
    {
        public OscDevicesData(OscDeviceData[] oscDevices)
        {
            OscDevices = oscDevices;
        }

        public OscDeviceData[] OscDevices { get; }
    }
}
