/*
 * Relays mapping rows entered on a display: the base input function calls HandleInput with the
 * typed args, and this class only passes them on to InputReceived.
 */
using System;
using PRIRORA.NetworkTypes.OSC;

namespace PRIRORA.OscControl.Assigner.Functions
{
    /// <summary>
    /// A slot's parameter mapping rows, as a display enters and shows them.
    /// </summary>
    public class OscParameterAssignerFunction : AssignerInputFunction<OscParameterValueEventArgs>
    {
        public OscParameterAssignerFunction(string name, int index) : base(name, index)
        {
        }

        public event EventHandler<OscParameterValueEventArgs> InputReceived;

        protected override void HandleInput(OscParameterValueEventArgs input)
        {
            // With no subscriber the rows go nowhere here, and this method keeps no copy of them.
            InputReceived?.Invoke(this, input);
        }
    }

    public class OscParameterValueEventArgs : EventArgs
    {
        public OscParameterValueEventArgs(OscDeviceParameterData[] parameterData)
        {
            ParameterData = parameterData;
        }

        public OscDeviceParameterData[] ParameterData { get; }
    }
}
