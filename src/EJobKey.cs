namespace Advise.JobNotification
{
    /// <summary>
    /// Job keys of a notification; the names are the keys sent.
    /// </summary>
    public enum EJobKey
    {
        JOB_STATE,
        JOB_ID,
        JOB_NAME
    }
}
