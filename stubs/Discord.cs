// Stand-in for the Discord Game SDK and the Discord client behind it: only the members that src/ calls. The client's
// part: it keeps the rich presence, answers each request with Result.Ok on the next RunCallbacks and prints the
// presence when it changes.
using System;
using System.Collections.Generic;

namespace Discord
{
    public enum CreateFlags
    {
        Default = 0
    }

    public enum Result
    {
        Ok = 0
    }

    public struct ActivityTimestamps
    {
        public long Start;
    }

    public struct ActivityAssets
    {
        public string LargeImage;
    }

    public struct Activity
    {
        public ActivityTimestamps Timestamps;
        public ActivityAssets Assets;
    }

    public class Discord
    {
        private readonly ActivityManager activityManager = new ActivityManager();

        public Discord(long clientId, ulong flags)
        {
        }

        public ActivityManager GetActivityManager() => activityManager;

        public void RunCallbacks()
        {
            while (activityManager.requests.Count > 0) activityManager.requests.Dequeue()();
        }
    }

    public class ActivityManager
    {
        internal readonly Queue<Action> requests = new Queue<Action>();
        private Activity? presence;

        public void UpdateActivity(Activity activity, Action<Result> callback) => requests.Enqueue(() =>
        {
            if (!activity.Equals(presence))
                Console.WriteLine($"Discord presence: started {activity.Timestamps.Start}, large image {activity.Assets.LargeImage}");
            presence = activity;
            callback(Result.Ok);
        });

        public void ClearActivity(Action<Result> callback) => requests.Enqueue(() =>
        {
            if (presence != null) Console.WriteLine("Discord presence: cleared");
            presence = null;
            callback(Result.Ok);
        });
    }
}
