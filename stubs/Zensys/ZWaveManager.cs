// Stand-in for the Zensys Z-Wave library: the manager hands out controllers of the simulated stick.
using Zensys.ZWave.Devices;
using Zensys.ZWave.Enums;

namespace Zensys.ZWave
{
    public class ZWaveManager
    {
        public ApplicationLayer ApplicationLayer { get; private set; }

        public void Init(LibraryModes mode, bool enabled)
        {
            ApplicationLayer = new ApplicationLayer();
        }
    }

    public class ApplicationLayer
    {
        public IController CreateController()
        {
            return new SimulatedStick();
        }
    }
}
