/*
 * Defines the upgrader's event payload and handler signatures: status changes carry
 * UpgraderEventDetails, and database-opened events carry plain EventArgs.
 */
using System;

namespace VALNEVIK.Huxley.API.Upgrader
{
    public class UpgraderStatusChangedEventArgs : EventArgs
    {
        public UpgraderEventDetails UpgraderEventDetails { get; set; }
    }

    public delegate void UpgraderStatusChangedEventHandler(object sender, UpgraderStatusChangedEventArgs e);

    public delegate void DatabaseIsOpenedHandler(object sender, EventArgs e);
}
