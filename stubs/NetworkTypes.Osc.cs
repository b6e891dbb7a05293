// Stands in for the maker's PRIRORA.NetworkTypes.OSC library, which can't be had here. Its device
// holds what it is given and sends or receives no OSC.
using System;
using System.Collections.Generic;
using System.Net;

namespace PRIRORA.NetworkTypes.OSC
{
    public enum OscDataType
    {
        None,
        Int,
        Float,
        String,
        Integer = Int,
        Real = Float,
        Float32 = Float
    }

    public class OscDeviceParameterData
    {
        public OscDeviceParameterData(
            string label,
            string address,
            ParameterType parameterType,
            OscDataType dataType,
            LedColourType colour = LedColourType.None,
            float min = 0,
            float max = 1,
            int id = 0)
        {
            Label = label;
            Address = address;
            ParameterType = parameterType;
            DataType = dataType;
            Colour = colour;
            Min = min;
            Max = max;
            Id = id;
        }

        public string Label { get; }
        public string Address { get; }
        public ParameterType ParameterType { get; }
        public OscDataType DataType { get; }
        public LedColourType Colour { get; }
        public float Min { get; }
        public float Max { get; }
        public int Id { get; }
    }

    public class OscParameterSettings
    {
        public OscParameterSettings(DeviceParameterId parameterId, string address, string aliasAddress = null)
        {
            ParameterId = parameterId;
            Address = address;
            AliasAddress = aliasAddress;
        }

        public DeviceParameterId ParameterId { get; }
        public string Address { get; }
        public string AliasAddress { get; }
    }

    public class StringParameterSettings : OscParameterSettings
    {
        public StringParameterSettings(DeviceParameterId parameterId, string address, string aliasAddress = null)
            : base(parameterId, address, aliasAddress)
        {
        }
    }

    /// <summary>
    /// A console value of type TValue is checked with IsValid and translated into the OSC argument
    /// of type TArg, which lies between Min and Max.
    /// </summary>
    public class BoundedParameterSettings<TValue, TArg> : OscParameterSettings
    {
        public BoundedParameterSettings(
            DeviceParameterId parameterId,
            string address,
            TArg min,
            TArg max,
            Func<TValue, TArg> translator,
            Func<TValue, bool> isValid,
            string aliasAddress = null)
            : base(parameterId, address, aliasAddress)
        {
            Min = min;
            Max = max;
            Translator = translator;
            IsValid = isValid;
        }

        public TArg Min { get; }
        public TArg Max { get; }
        public Func<TValue, TArg> Translator { get; }
        public Func<TValue, bool> IsValid { get; }
    }

    public static class ValueTranslation
    {
        public static Func<double, float> GetFloatTranslator(ParameterType parameterType)
        {
            return value => (float) value;
        }

        public static Func<double, int> GetIntegerTranslator(ParameterType parameterType)
        {
            return value => Convert.ToInt32(value);
        }
    }

    public class ParameterLink
    {
        public ParameterLink(params DeviceParameterId[] parameterIds)
        {
            ParameterIds = parameterIds;
        }

        public DeviceParameterId[] ParameterIds { get; }
    }

    public class OscDevice
    {
        public bool Enabled { get; private set; }

        public void SetEnabled(bool enabled)
        {
            Enabled = enabled;
        }

        public void Disconnect()
        {
            SetEnabled(false);
        }
    }

    public class TranslatingOscDevice : OscDevice
    {
        private readonly Dictionary<DeviceParameterId, OscParameterSettings> m_parameterSettings =
            new Dictionary<DeviceParameterId, OscParameterSettings>();

        private readonly List<ParameterLink> m_parameterLinks = new List<ParameterLink>();

        /// <summary>
        /// An empty or invalid IP address text leaves the device without an address for now.
        /// </summary>
        public TranslatingOscDevice(
            string name,
            string ipAddress,
            ushort incomingPort,
            ushort hostRxPort,
            string channelNumberPlaceholder)
        {
            Name = name;
            TrySetIpAddress(ipAddress);
            IncomingPort = incomingPort;
            HostRxPort = hostRxPort;
            ChannelNumberPlaceholder = channelNumberPlaceholder;
        }

        public string Name { get; set; }
        public bool EchoParameters { get; set; }
        public string ChannelNumberPlaceholder { get; set; }
        public IPAddress IpAddress { get; private set; }
        public IPAddress LocalIpAddress { get; private set; }
        public ushort? IncomingPort { get; private set; }
        public ushort? HostRxPort { get; private set; }
        public IReadOnlyDictionary<DeviceParameterId, OscParameterSettings> ParameterSettings => m_parameterSettings;
        public IReadOnlyList<ParameterLink> ParameterLinks => m_parameterLinks;

        /// <summary>
        /// Returns false, and keeps the address it has, when the text is no IP address.
        /// </summary>
        public bool TrySetIpAddress(string ipAddress)
        {
            if (!IPAddress.TryParse(ipAddress, out IPAddress address)) return false;

            IpAddress = address;
            return true;
        }

        public void SetIncomingPort(ushort? port)
        {
            IncomingPort = port;
        }

        public void SetHostRxPort(ushort? port)
        {
            HostRxPort = port;
        }

        public void SetLocalIpAddress(IPAddress localIpAddress)
        {
            LocalIpAddress = localIpAddress;
        }

        /// <summary>
        /// A second settings object for the same id replaces the first.
        /// </summary>
        public void AddParameterSettings(OscParameterSettings parameterSettings)
        {
            m_parameterSettings[parameterSettings.ParameterId] = parameterSettings;
        }

        public void RemoveParameterSettings(DeviceParameterId parameterId)
        {
            m_parameterSettings.Remove(parameterId);
        }

        public void AddParameterLink(ParameterLink parameterLink)
        {
            m_parameterLinks.Add(parameterLink);
        }
    }
}
