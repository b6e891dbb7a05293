// Stands in for the maker's PRIRORA.AssignerLib library, which can't be had here.
using System;
using PRIRORA.GenericFunctions;

namespace PRIRORA.AssignerLib
{
    public enum AssignerRegularity
    {
        EverySecond,
        EveryTenthOfASecond
    }

    public enum IndexRangeType
    {
        Default
    }

    public static class AssignerRegularityHelper
    {
        /// <summary>
        /// The number of updates a second at the given regularity.
        /// </summary>
        public static int Max(AssignerRegularity regularity)
        {
            return regularity == AssignerRegularity.EveryTenthOfASecond ? 10 : 1;
        }
    }

    /// <summary>
    /// A function that the console's displays read and write. Everything it sends reaches the
    /// displays through DisplaysUpdated, whose sender is the function, so a display tells functions
    /// apart by Name and Index.
    /// </summary>
    public abstract class AssignerFunction
    {
        public static event EventHandler<EventArgs> DisplaysUpdated;

        private EventArgs m_withheld;

        protected AssignerFunction(string name, AssignerRegularity regularity, IndexRangeType indexRangeType, int index)
        {
            Name = name;
            Index = index;
        }

        public string Name { get; }
        public int Index { get; }
        public InputValidity InputValidity { get; private set; }
        public OutputValidity OutputValidity { get; private set; }

        public void SetInputValidity(InputValidity inputValidity)
        {
            InputValidity = inputValidity;
        }

        public void SetOutputValidity(OutputValidity outputValidity)
        {
            OutputValidity = outputValidity;
            if (outputValidity == OutputValidity.Valid && m_withheld != null)
            {
                var withheld = m_withheld;
                m_withheld = null;
                SendToDisplays(withheld);
            }
        }

        /// <summary>
        /// Sends nothing while the output validity is Disabled, but keeps the last thing it was
        /// given then and sends it once the output is Valid again.
        /// </summary>
        public void SendToDisplays(EventArgs args)
        {
            if (OutputValidity == OutputValidity.Disabled)
            {
                m_withheld = args;
                return;
            }

            DisplaysUpdated?.Invoke(this, args);
        }
    }
}
