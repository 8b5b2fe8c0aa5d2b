// Stands in for Windows.Devices.Bluetooth of the Windows Runtime: the machine's Bluetooth radio,
// which here has LE and the central role the virtual pens (stubs/Melrirel.Net) need.
using System.Threading.Tasks;

namespace Windows.Devices.Bluetooth
{
    public enum BluetoothError
    {
        Success = 0
    }

    public sealed class BluetoothAdapter
    {
        public bool IsLowEnergySupported { get; private set; }

        public bool IsCentralRoleSupported { get; private set; }

        public static Task<BluetoothAdapter> GetDefaultAsync()
        {
            return Task.FromResult(new BluetoothAdapter { IsLowEnergySupported = true, IsCentralRoleSupported = true });
        }
    }
}
