// Stand-in for the Google Play services Java bindings (Com.Google.Android.Gms) that src/Com names: on Android
// the runtime implements them; here they are the bare types, for the build.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public interface PendingResult<R>
    {
    }

    public class GoogleApiClient
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
