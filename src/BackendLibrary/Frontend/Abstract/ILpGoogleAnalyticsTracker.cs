/*
 * Analytics sink supplied by the frontend; LpBackend asks the frontend for it on every access. The
 * ForPartnerId variants take an explicit tracker id.
 */
namespace BackendLibrary.Frontend.Abstract
{
    public interface ILpGoogleAnalyticsTracker
    {
        void SendEvent(string category, string action, string label, long value);
        void SendEventForPartnerId(string category, string action, string trackerId, string label, long value);
        void SetValue(int index, string value);
        void SetValueForPartnerId(int index, string value, string trackerId);
        void TrackPage(string screen);
        void TrackPageForPartnerId(string screen, string trackerId);
    }
}
