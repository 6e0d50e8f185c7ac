// Stand-in for the Firebase SDK's app and its dependency check (Firebase.FirebaseApp): everything it needs is
// always present here.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, Unavailable }

    public class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
