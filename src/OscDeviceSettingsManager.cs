/*
 * Keeps one OscDeviceSettings per device slot in a dictionary keyed by slot index, and locks on
 * that dictionary for every access. AddDevicesSettings tears down and replaces every slot, either
 * from saved OscDevicesData or, when given null, from a fixed default set, and picks each slot's
 * protocol object from its device type. Each slot's name, address, port and enabled events lead to
 * one handler, which sends an ordered snapshot of all slots to displays through the
 * OscDevicesIpSettingsFunction. Parameter-data events only raise a flag that callers read and
 * clear. The dictionary stays empty until AddDevicesSettings runs, so lookups before that find
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using PRIRORA.AssignerLib;
using PRIRORA.NetworkTypes;
using PRIRORA.NetworkTypes.OSC;
using PRIRORA.OscControl.Assigner.Functions;
using PRIRORA.Severity;
using PRIRORA.UtilsLib;

namespace PRIRORA.OscControl.Assigner
{
    public class OscDeviceSettingsManager : Singleton<OscDeviceSettingsManager>
    {
        public OscDeviceSettingsManager()
        {
            // The function object is built once and reused for every snapshot that
            // HandleDeviceIpSettingsChanged sends.
            m_devicesIpSettingsFunction = new OscDevicesIpSettingsFunction(
                "OscDevicesIpSettings",
                AssignerRegularity.EverySecond,
                IndexRangeType.Default,
                0);

            int capacity = AssignerRegularityHelper.Max(AssignerRegularity.EveryTenthOfASecond);
            m_oscDeviceSettings = new Dictionary<int, OscDeviceSettings>(capacity);
        }

        private readonly OscDevicesIpSettingsFunction m_devicesIpSettingsFunction;
        private static readonly SeverityTraceSource s_trace = new SeverityTraceSource(nameof(OscDeviceSettingsManager));

        /// <summary>
        /// Keyed by slot index, and also the lock object for every read and write of the slots.
        /// </summary>
        private readonly Dictionary<int, OscDeviceSettings> m_oscDeviceSettings;

        public event EventHandler<OscDeviceTypeEventArgs> DeviceTypeChanged;

        /// <summary>
        /// Set true by any slot's ParameterDataChanged event and stays true until
        /// ClearParameterDataChangedFlag is called, so several changes between checks read as one.
        /// </summary>
        public bool ParameterDataChanged { get; private set; }

        public void ClearParameterDataChangedFlag()
        {
            ParameterDataChanged = false;
        }

        /// <summary>
        /// Fills the four default slots keyed by OscDeviceIndex values; no DS100 slot is made here.
        /// Only AddDevicesSettings calls it, while already holding the lock, and Monitor locks are
        /// re-entrant, so the inner lock does not block.
        /// </summary>
        private void BuildDefaultDevices()
        {
            lock (m_oscDeviceSettings)
            {
                m_oscDeviceSettings[(int) OscDeviceIndex.Sigma] =
                    new OscDeviceSettings((int) OscDeviceIndex.Sigma, null, new SigmaOscProtocol());

                m_oscDeviceSettings[(int) OscDeviceIndex.Lisa] =
                    new OscDeviceSettings((int) OscDeviceIndex.Lisa, null, new LisaOscProtocol());

                m_oscDeviceSettings[(int) OscDeviceIndex.SpaceMap] =
                    new OscDeviceSettings((int) OscDeviceIndex.SpaceMap, null, new SpacemapOscProtocol());

                // The positional arguments match those in AddDevicesSettings: no name, no ports,
                // echo on, device disabled, no IP address, and the sixteen default parameter rows.
                m_oscDeviceSettings[(int) OscDeviceIndex.Generic] =
                    new OscDeviceSettings((int) OscDeviceIndex.Generic, null, new GenericOscProtocol(),
                        null, null, true, false, null, GetDefaultGenericDeviceParameterData());

                foreach (var settings in m_oscDeviceSettings.Values)
                {
                    settings.NameChanged += DeviceIpSettingsChangedHandler;
                    settings.IpAddressChanged += DeviceIpSettingsChangedHandler;
                    settings.IncomingPortChanged += DeviceIpSettingsChangedHandler;
                    settings.HostRxPortChanged += DeviceIpSettingsChangedHandler;
                    settings.DeviceEnabledChanged += DeviceIpSettingsChangedHandler;
                    settings.ParameterDataChanged += DeviceParameterSettingsChanged;
                }
            }
        }

        private void DeviceIpSettingsChangedHandler(object sender, EventArgs args)
        {
            HandleDeviceIpSettingsChanged();
        }

        /// <summary>
        /// Takes the snapshot under the lock and calls SendToDisplays after releasing it, except on
        /// the null-data path of AddDevicesSettings, where the caller still holds the lock.
        /// </summary>
        private void HandleDeviceIpSettingsChanged()
        {
            List<OscDeviceIpSettings> settings;

            lock (m_oscDeviceSettings)
            {
                // Sorting by key gives displays a fixed slot order whatever the dictionary order
                // is; a null port becomes an empty string, so a slot with IncomingPort 9000 and no
                // HostRxPort sends "9000" and "".
                settings = m_oscDeviceSettings.OrderBy(n => n.Key)
                                                .Select(n => new OscDeviceIpSettings(
                                                    n.Key,
                                                    n.Value.Name,
                                                    n.Value.DeviceType,
                                                    n.Value.IpAddress,
                                                    n.Value.IncomingPort.HasValue ? n.Value.IncomingPort.ToString() : string.Empty,
                                                    n.Value.HostRxPort.HasValue ? n.Value.HostRxPort.ToString() : string.Empty,
                                                    n.Value.Enabled))
                                                .ToList();
            }

            m_devicesIpSettingsFunction.SendToDisplays(new OscDevicesIpSettingsValueEventArgs(settings));
        }

        private void DeviceParameterSettingsChanged(object sender, EventArgs args)
        {
            ParameterDataChanged = true;
        }

        /// <summary>
        /// Replaces all slots: the old ones are torn down first, then the dictionary is refilled
        /// and the snapshot is sent once at the end. A null argument restores the defaults instead.
        /// </summary>
        public void AddDevicesSettings(OscDevicesData data)
        {
            lock (m_oscDeviceSettings)
            {
                foreach (var item in m_oscDeviceSettings)
                {
                    item.Value.TearDown();
                }

                m_oscDeviceSettings.Clear();

                if (data == null)
                {
                    // The early return skips the send at the end, so the snapshot is sent here
                    // instead.
                    BuildDefaultDevices();
                    HandleDeviceIpSettingsChanged();
                    return;
                }

                // Exactly three saved entries are treated as data without a SpaceMap slot. In that
                // case the Generic key is shifted by one and a default SpaceMap slot is added
                // below.
                bool spaceMapSlotMissing = data.OscDevices.Length == 3;

                foreach (var deviceData in data.OscDevices)
                {
                    var deviceType = deviceData.DeviceType;
                    var protocol = GetOscProtocolForDeviceType(deviceType);

                    // An unknown or NotSet type yields no protocol; after the assert the entry is
                    // skipped and its slot stays empty.
                    if (protocol == null)
                    {
                        PriroraAssert.Fail($"Could not find an IOscProtocol for device type {deviceType}");
                        continue;
                    }

                    // Saved entries that map to the same key overwrite each other, so the last one
                    // wins.
                    int index = deviceData.DeviceIndex;
                    // Only the Generic slot uses the shifted key, and other types keep their saved
                    // index. For example, with three entries a Generic saved at index 3 is stored
                    // at key 4, which leaves key 3 for the SpaceMap slot.
                    int adjustedIndex = spaceMapSlotMissing ? index + 1 : index;

                    // Only Generic passes its saved ParameterData; the other types are built
                    // without it.
                    if (deviceType == OscDeviceType.Generic)
                    {
                        m_oscDeviceSettings[adjustedIndex] = new OscDeviceSettings(
                                                                 adjustedIndex,
                                                                 deviceData.Name,
                                                                 protocol,
                                                                 deviceData.IncommingPort,
                                                                 deviceData.HostRxPort,
                                                                 deviceData.EchoParametersToDevice,
                                                                 deviceData.DeviceEnabled,
                                                                 deviceData.IpAddress,
                                                                 deviceData.ParameterData);
                    }
                    else
                    {
                        m_oscDeviceSettings[index] = new OscDeviceSettings(
                                                                index,
                                                                deviceData.Name,
                                                                protocol,
                                                                deviceData.IncommingPort,
                                                                deviceData.HostRxPort,
                                                                deviceData.EchoParametersToDevice,
                                                                deviceData.DeviceEnabled,
                                                                deviceData.IpAddress);
                    }
                }

                if (spaceMapSlotMissing)
                {
                    // The SpaceMap slot takes key 3, the count of saved entries, because this
                    // branch runs only when there are exactly three.
                    int spacemapIndex = data.OscDevices.Length;

                    m_oscDeviceSettings[spacemapIndex] =
                        new OscDeviceSettings(spacemapIndex, null, new SpacemapOscProtocol());
                }

                // Handlers are attached before TryBuildDevice, so any change event raised while
                // building already reaches this manager.
                foreach (var settings in m_oscDeviceSettings.Values)
                {
                    settings.NameChanged += DeviceIpSettingsChangedHandler;
                    settings.IpAddressChanged += DeviceIpSettingsChangedHandler;
                    settings.IncomingPortChanged += DeviceIpSettingsChangedHandler;
                    settings.HostRxPortChanged += DeviceIpSettingsChangedHandler;
                    settings.DeviceEnabledChanged += DeviceIpSettingsChangedHandler;
                    settings.ParameterDataChanged += DeviceParameterSettingsChanged;
                    settings.TryBuildDevice();
                }
            }

            // Called after the lock is released, so SendToDisplays runs without the slot lock
            // held.
            HandleDeviceIpSettingsChanged();
        }

        /// <summary>
        /// Returns sixteen blank Float32 rows with LED off and zero values: entries 0–7 are
        /// SurfaceRow rows 0–7 and entries 8–15 are SpillRow rows 0–7, so entry 10 is SpillRow row
        /// 2.
        /// </summary>
        private static OscDeviceParameterData[] GetDefaultGenericDeviceParameterData()
        {
            var parameterData = new OscDeviceParameterData[16];

            for (int row = 0; row < 8; row++)
            {
                parameterData[row] = new OscDeviceParameterData(
                    string.Empty,
                    string.Empty, 
                    ParameterType.SurfaceRow, 
                    OscDataType.Float32, 
                    LedColourType.Off, 
                    0f,
                    0f, 
                    row);
            }

            for (int row = 0; row < 8; row++)
            {
                parameterData[row + 8] = new OscDeviceParameterData(
                    string.Empty,
                    string.Empty,
                    ParameterType.SpillRow,
                    OscDataType.Float32,
                    LedColourType.Off,
                    0f,
                    0f,
                    row);
            }

            return parameterData;
        }


        /// <summary>
        /// Copies every slot's data into an array sized under the lock; the order follows
        /// dictionary enumeration and is not sorted by key as the display snapshot is.
        /// </summary>
        public OscDevicesData GetDevicesSettings()
        {
            OscDeviceData[] devices;
            int index = 0;

            lock (m_oscDeviceSettings)
            {
                devices = new OscDeviceData[m_oscDeviceSettings.Count];

                foreach (var settings in m_oscDeviceSettings.Values)
                {
                    devices[index++] = settings.GetOscDeviceData();
                }
            }

            return new OscDevicesData(devices);
        }

        /// <summary>
        /// Returns only the slots of the given type, or an empty array when none match. ToArray
        /// runs inside the lock, so the query is finished before the lock is released.
        /// </summary>
        public OscDevicesData GetSettingsOfDeviceType(OscDeviceType deviceType)
        {
            lock (m_oscDeviceSettings)
            {
                return new OscDevicesData(
                    m_oscDeviceSettings
                        .Where(settings => settings.Value.DeviceType == deviceType)
                        .Select(settings => settings.Value.GetOscDeviceData())
                        .ToArray());
            }
        }

        /// <summary>
        /// Returns a new protocol instance on every call, so slots built through it share none. Any
        /// type without a case, including NotSet, gives null, which AddDevicesSettings asserts on
        /// and skips.
        /// </summary>
        private IOscProtocol GetOscProtocolForDeviceType(OscDeviceType deviceType)
        {
            switch (deviceType)
            {
                case OscDeviceType.Generic:
                    return new GenericOscProtocol();

                case OscDeviceType.Ds100:
                    return new Ds100OscProtocol();

                case OscDeviceType.Lisa:
                    return new LisaOscProtocol();

                case OscDeviceType.Sigma:
                    return new SigmaOscProtocol();

                case OscDeviceType.SpaceMap:
                    return new SpacemapOscProtocol();

                default:
                    return null;
            }
        }

        /// <summary>
        /// Looks the key up directly, so the caller must pass the key the slot is stored under; a
        /// missing key asserts and returns NotSet.
        /// </summary>
        public OscDeviceType GetTypeOfDeviceAtIndex(int oneBasedIndex)
        {
            lock (m_oscDeviceSettings)
            {
                OscDeviceSettings oscDeviceSettings;

                if (!m_oscDeviceSettings.TryGetValue(oneBasedIndex, out oscDeviceSettings))
                {
                    PriroraAssert.Fail("Invalid index.");
                    return OscDeviceType.NotSet;
                }

                return oscDeviceSettings.DeviceType;
            }
        }

        /// <summary>
        /// Null until UpdateLocalIp parses a valid address.
        /// </summary>
        public IPAddress LocalIpAddress { get; private set; }

        /// <summary>
        /// Reads the type under the lock, then raises DeviceTypeChanged outside it. An unknown
        /// index throws KeyNotFoundException from the dictionary indexer instead of asserting as
        /// GetTypeOfDeviceAtIndex does.
        /// </summary>
        public void HandleDeviceTypeChanged(int deviceIndex)
        {
            OscDeviceType deviceType;

            lock (m_oscDeviceSettings)
            {
                deviceType = m_oscDeviceSettings[deviceIndex].DeviceType;
            }

            DeviceTypeChanged?.Invoke(this, new OscDeviceTypeEventArgs(deviceIndex, deviceType));
        }

        /// <summary>
        /// An unparsable string is traced as an error and changes nothing; otherwise LocalIpAddress
        /// is set before the address is pushed to every slot.
        /// </summary>
        public void UpdateLocalIp(string newAddress)
        {
            IPAddress updatedIpAddress;

            if (!IPAddress.TryParse(newAddress, out updatedIpAddress))
            {
                s_trace.TraceEvent(TraceEventType.Error, 0, "Invalid IP address string: {0}", newAddress);
                return;
            }

            LocalIpAddress = updatedIpAddress;

            lock (m_oscDeviceSettings)
            {
                // The loop stays inside the lock, so a concurrent AddDevicesSettings waits until it
                // is done.
                foreach (var settings in m_oscDeviceSettings.Values)
                {
                    settings.UpdateLocalIpAddress(updatedIpAddress);
                }
            }
        }
    }

    /// <summary>
    /// Carries the slot index and the type that HandleDeviceTypeChanged read for it.
    /// </summary>
    public class OscDeviceTypeEventArgs
    {
        public OscDeviceTypeEventArgs(int deviceIndex, OscDeviceType deviceType)
        {
            DeviceIndex = deviceIndex;
            DeviceType = deviceType;
        }

        public int DeviceIndex { get; }
        public OscDeviceType DeviceType { get; }
    }
}
