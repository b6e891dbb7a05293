/*
 * Initialise sets up the OscDevices singleton with 16004 first, then initialises diagnostics.
 */
using PRIRORA.OscControl.Assigner.Diagnostics;
using PRIRORA.UtilsLib;

namespace PRIRORA.OscControl.Assigner
{
    public class OscInitialiser : Singleton<OscInitialiser>
    {
        public void Initialise()
        {
            OscDevices.Instance.Initialise(16004);
            DiagnosticsInit.Init();
        }
    }
}
