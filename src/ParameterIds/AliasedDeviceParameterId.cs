using PRIRORA.NetworkTypes;

namespace PRIRORA.OscControl.ParameterIds
{
    public enum ObjectPositionParameterIndex
    {
        X,
        Y,
        Spread
    }

    /// <summary>
    /// A parameter id whose id is the parameter index; ids of one type tell their parameters
    /// apart by Alias as well.
    /// </summary>
    public class AliasedDeviceParameterId : DeviceParameterId
    {
        public AliasedDeviceParameterId(ParameterType parameterType, int alias, int index)
            : base(parameterType, index)
        {
            Alias = alias;
        }

        public int Alias { get; }
    }
}
