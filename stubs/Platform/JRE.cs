// Replacement for the maker's platform (JRE): a small working replacement holding only the members the add-in calls.
namespace JRE
{
    /// <summary>The message codes the add-in reports; the text of a code is its name.</summary>
    public enum TcMessageCode
    {
        StartUpFillInfoCanceledWaitingPeriod,
        StartUpFillInfoExceptionConnectMethod,
        ExUsedServiceTerminated_TcMessageCode,
        StartUpFillInfo_AutomaticRecoveryAfterException,
        StartUpFillInfo_Exception,
        ExInitializationAppFwFailed_TcMessageCode,
        StartUpFillInfoAsyncExceptionOccurred
    }
}
