// Stand-in for the internet reachability plug-in (InternetReachabilityVerifier): one instance whose
// status the host sets; the net counts as verified unless the host switches it off.
public class InternetReachabilityVerifier
{
    public enum Status
    {
        Offline,
        PendingVerification,
        Error,
        Mismatch,
        NetVerified,
        NotYetStarted
    }

    static InternetReachabilityVerifier instance;

    public static InternetReachabilityVerifier Instance
    {
        get
        {
            if (instance == null)
                instance = new InternetReachabilityVerifier();
            return instance;
        }
    }

    // Host: set to another status to take the game offline.
    public Status status = Status.NetVerified;
}
