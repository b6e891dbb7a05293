using System;
using PRIRORA.AssignerLib;
using PRIRORA.GenericFunctions;

namespace PRIRORA.OscControl.Assigner.Functions
{
    /// <summary>
    /// A slot's function that takes input from the displays.
    /// </summary>
    public abstract class AssignerInputFunction<TInput> : AssignerFunction
    {
        protected AssignerInputFunction(string name, int index)
            : base(name, AssignerRegularity.EverySecond, IndexRangeType.Default, index)
        {
        }

        /// <summary>
        /// A display's input, taken only while the input validity is Valid.
        /// </summary>
        public void ReceiveInput(TInput input)
        {
            if (InputValidity != InputValidity.Valid) return;

            HandleInput(input);
        }

        protected abstract void HandleInput(TInput input);
    }

    /// <summary>
    /// Raises ValueChanged with each input that it takes.
    /// </summary>
    public abstract class AssignerValueFunction<TArgs> : AssignerInputFunction<TArgs>
    {
        protected AssignerValueFunction(string name, int index) : base(name, index)
        {
        }

        public event EventHandler<TArgs> ValueChanged;

        protected override void HandleInput(TArgs input)
        {
            ValueChanged?.Invoke(this, input);
        }
    }

    public sealed class OscDeviceNameFunction : AssignerValueFunction<TextValueEventArgs>
    {
        public OscDeviceNameFunction(string name, int index) : base(name, index)
        {
        }
    }

    public sealed class OscDeviceIpAddressFunction : AssignerValueFunction<TextValueEventArgs>
    {
        public OscDeviceIpAddressFunction(string name, int index) : base(name, index)
        {
        }
    }

    /// <summary>
    /// An on/off state: a display switches it On, Off or Toggle, and is shown On or Off.
    /// </summary>
    public abstract class SwitchAssignerFunction : AssignerValueFunction<SwitchValueEventArgs>
    {
        protected SwitchAssignerFunction(string name, int index) : base(name, index)
        {
        }

        public void UpdateDisplays(bool on)
        {
            SendToDisplays(new SwitchValueEventArgs(on ? SwitchEventType.On : SwitchEventType.Off));
        }
    }

    public sealed class ParameterEchoFunction : SwitchAssignerFunction
    {
        public ParameterEchoFunction(string name, int index) : base(name, index)
        {
        }
    }

    public sealed class OscDeviceEnabledFunction : SwitchAssignerFunction
    {
        public OscDeviceEnabledFunction(string name, int index) : base(name, index)
        {
        }
    }
}
