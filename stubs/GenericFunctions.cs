// Stands in for the maker's PRIRORA.GenericFunctions library, which can't be had here.
using System;

namespace PRIRORA.GenericFunctions
{
    public enum SwitchEventType
    {
        On,
        Off,
        Toggle
    }

    public enum InputValidity
    {
        Valid,
        Disabled
    }

    public enum OutputValidity
    {
        Valid,
        Disabled
    }

    public class TextValueEventArgs : EventArgs
    {
        public TextValueEventArgs(string txtValue)
        {
            TxtValue = txtValue;
        }

        public string TxtValue { get; }
    }

    public class IntValueEventArgs : EventArgs
    {
        public IntValueEventArgs(int intValue)
        {
            IntValue = intValue;
        }

        public int IntValue { get; }
    }

    public class SwitchValueEventArgs : EventArgs
    {
        public SwitchValueEventArgs(SwitchEventType switchValue)
        {
            SwitchValue = switchValue;
        }

        public SwitchEventType SwitchValue { get; }
    }
}
