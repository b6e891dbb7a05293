/*
 * Event payload that pairs a device slot index with per-parameter display settings, each a label
 * and an LED colour keyed by DeviceParameterId.
 */
using PRIRORA.AssignerLib;
using PRIRORA.NetworkTypes;
using PRIRORA.OscControl.ParameterIds;
using System;
using System.Collections.Generic;

namespace PRIRORA.OscControl.Assigner
{
    public class OscGenericParameterSettingsEventArgs : EventArgs
    {
        public OscGenericParameterSettingsEventArgs(int deviceIndex,
            Dictionary<DeviceParameterId, GenericParameterSettings> parameterSettingsByParameterId)
        {
            DeviceIndex = deviceIndex;
            // The dictionary is stored as given, not copied, so later changes by the caller show
            // through this property.
            ParameterSettingsByParameterId = parameterSettingsByParameterId;
        }

        public int DeviceIndex { get; }
        public Dictionary<DeviceParameterId, GenericParameterSettings> ParameterSettingsByParameterId { get; }
    }

    public class GenericParameterSettings
    {
        public GenericParameterSettings(string label, LedColourType colour)
        {
            Label = label;
            Colour = colour;
        }

        public string Label { get; }
        public LedColourType Colour { get; }
    }
}
