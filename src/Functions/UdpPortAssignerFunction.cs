using System;
using PRIRORA.GenericFunctions;

namespace PRIRORA.OscControl.Assigner.Functions
{
    /// <summary>
    /// The number that a display enters becomes the port; one outside 0 to 65535 is no UDP port and
    /// is refused.
    /// </summary>
    public class UdpPortAssignerFunction : AssignerInputFunction<IntValueEventArgs>
    {
        public UdpPortAssignerFunction(string name, int index) : base(name, index)
        {
        }

        public event EventHandler<UdpPortEventArgs> ValueChanged;

        protected override void HandleInput(IntValueEventArgs input)
        {
            if (input.IntValue < ushort.MinValue || input.IntValue > ushort.MaxValue) return;

            ValueChanged?.Invoke(this, new UdpPortEventArgs((ushort) input.IntValue));
        }
    }

    public class UdpPortEventArgs : EventArgs
    {
        public UdpPortEventArgs(ushort? port)
        {
            Port = port;
        }

        public ushort? Port { get; }
    }
}
