/*
 * Declares the function that shows displays the table of all slots, the event args that carry that
 * table, and the row for one slot. Unlike the per-slot functions, which take only a name and an
 * index, this function passes regularity, index range type and index straight to the
 * AssignerFunction constructor and adds no behaviour of its own.
 */
using System;
using System.Collections.Generic;
using PRIRORA.AssignerLib;
using PRIRORA.NetworkTypes;

namespace PRIRORA.OscControl.Assigner.Functions
{
    /// <summary>
    /// Shows the displays the list of all slots.
    /// </summary>
    public class OscDevicesIpSettingsFunction : AssignerFunction
    {
        /// <summary>
        /// The tests read its display at name OscDevicesIpSettings and index 0.
        /// </summary>
        public OscDevicesIpSettingsFunction(string name, AssignerRegularity regularity, IndexRangeType indexRangeType, int index)
            : base(name, regularity, indexRangeType, index)
        {
        }
    }

    public class OscDevicesIpSettingsValueEventArgs : EventArgs
    {
        public OscDevicesIpSettingsValueEventArgs(List<OscDeviceIpSettings> settings)
        {
            // The list is kept by reference, so later changes the sender makes to it show through.
            Settings = settings;
        }

        public List<OscDeviceIpSettings> Settings { get; }
    }

    /// <summary>
    /// One slot as the list of all slots shows it; an unset port is an empty string.
    /// </summary>
    public class OscDeviceIpSettings
    {
        public OscDeviceIpSettings(
            int index,
            string name,
            OscDeviceType deviceType,
            string ipAddress,
            string incomingPort,
            string hostRxPort,
            bool enabled)
        {
            Index = index;
            Name = name;
            DeviceType = deviceType;
            IpAddress = ipAddress;
            IncomingPort = incomingPort;
            HostRxPort = hostRxPort;
            Enabled = enabled;
        }

        public int Index { get; }
        public string Name { get; }
        public OscDeviceType DeviceType { get; }
        public string IpAddress { get; }
        public string IncomingPort { get; }
        public string HostRxPort { get; }
        public bool Enabled { get; }
    }
}
