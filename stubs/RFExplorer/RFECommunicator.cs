// STAND-IN for the RF Explorer analyzer and its communication library. TODO(scan issue).
namespace RFExplorer
{
    public class RFECommunicator
    {
        public string SerialNumber { get; private set; }

        public void SetStartStop(ulong startHz, ulong stopHz)
        {
        }
    }
}
