/*
 * Event delegate taking a sender and StatusChangedEventArgs for status changes.
 */
namespace VALNEVIK.Huxley.UpgradeUtility
{
    public delegate void StatusChangedEventHandler(object sender, StatusChangedEventArgs args);
}
