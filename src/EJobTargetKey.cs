namespace Advise.JobNotification
{
    /// <summary>
    /// Destination keys of a notification; XNUM stands for the destination's index.
    /// </summary>
    public enum EJobTargetKey
    {
        targetXNUM_host
    }
}
