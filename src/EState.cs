namespace Advise.JobNotification
{
    /// <summary>
    /// Job states; the name is sent as the JOB_STATE value.
    /// </summary>
    public enum EState
    {
        PENDING,
        RUNNING,
        COMPLETED,
        FAILED,
        CANCELLED
    }
}
