using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace JalveNia.Scanning
{
    /// <summary>
    /// Init reports failure through its error out parameter rather than by throwing, so callers
    /// check error after calling it.
    /// </summary>
    public interface IScanningInterface
    {
        /// <summary>
        /// Occurs when an error is encountered when scanning the selected interface.
        /// </summary>
        event EventHandler InterfaceError;

        /// <summary>
        /// Occurs when a scan has been completed on the selected interface.
        /// </summary>
        event EventHandler ScanComplete;

        /// <summary>
        /// Gets a list of visible networks.
        /// </summary>
        /// <returns>Networks visible on this adapter</returns>
        IEnumerable<NetworkData> GetNetworkData();

        /// <summary>
        /// Initializes this object.
        /// </summary>
        /// <param name="wlanInterface">The wireless adapter to scan with.</param>
        /// <param name="error">Exception error if it fails.</param>
        void Init(NetworkInterface wlanInterface, out Exception error);

        /// <summary>
        /// Scan for networks.
        /// </summary>
        void ScanNetworks();
    }
}
