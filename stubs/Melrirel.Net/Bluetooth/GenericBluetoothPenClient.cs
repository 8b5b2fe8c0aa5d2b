// Stands in for the pen SDK's Bluetooth LE client (Melrirel.Net.Bluetooth): scanning finds the
// virtual pens of the PEN_VIRTUAL_PENS file (VirtualPen.cs), connecting links to one by its MAC.
using System;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;

namespace Melrirel.Net.Bluetooth
{
    public class PenInformation
    {
        public string Name { get; internal set; }
        public string MacAddress { get; internal set; }
    }

    public class PenUpdateInformation
    {
    }

    public class GenericBluetoothPenClient : IPenClient
    {
        private volatile bool isWatching;

        public GenericBluetoothPenClient(PenController penController)
        {
            PenController = penController;
            penController.client = this;
        }

        public PenController PenController { get; private set; }

        public bool Alive
        {
            get { return PenController.pen != null; }
        }

        public event Action<IPenClient, PenInformation> onAddPenController;
        public event Action<IPenClient, PenUpdateInformation> onUpdatePenController;
        public event Action<IPenClient, BluetoothError> onStopSearch;

        /// <summary>
        /// Each virtual pen advertises once; they are reported from a background thread.
        /// </summary>
        public void StartLEAdvertisementWatcher()
        {
            isWatching = true;
            Task.Run(() =>
            {
                foreach (VirtualPen pen in VirtualPen.LoadAll())
                {
                    if (!isWatching)
                    {
                        return;
                    }
                    onAddPenController?.Invoke(this, new PenInformation { Name = pen.name, MacAddress = pen.mac });
                }
            });
        }

        public void StopLEAdvertisementWatcher()
        {
            if (isWatching)
            {
                isWatching = false;
                Task.Run(() => onStopSearch?.Invoke(this, BluetoothError.Success));
            }
        }

        /// <summary>
        /// False when no virtual pen has that MAC.
        /// </summary>
        public Task<bool> Connect(string macAddress)
        {
            return Task.Run(() =>
            {
                VirtualPen pen = VirtualPen.Find(macAddress);
                if (pen == null)
                {
                    return false;
                }
                PenController.Open(pen);
                return true;
            });
        }

        public Task Disconnect()
        {
            if (Alive)
            {
                PenController.Close();
            }
            return Task.FromResult(0);
        }

        public Task<BluetoothAdapter> GetBluetoothAdapter()
        {
            return BluetoothAdapter.GetDefaultAsync();
        }
    }
}
