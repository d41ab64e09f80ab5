namespace VERGENCECONTEXTORLib
{
    /// <summary>
    /// The contextor control's coclass interface: the members of the stand-in's IContextor plus
    /// those that name this library's own types.
    /// </summary>
    public interface ContextorControl : IContextor
    {
        UserResponse EndContextChange(bool commit, ContextItemCollection proposed);

        event _IContextChangesSink_PendingEventHandler Pending;

        event _IContextChangesSink_CommittedEventHandler Committed;

        event _IContextChangesSink_CanceledEventHandler Canceled;
    }
}
