/// <summary>
/// Sends analytics events; ServiceLocator.AnalyticsDispatcher defaults to AnalyticsDispatcherUnity.
/// </summary>
public interface IAnalyticsDispatcheable
{
    void DispatchAnalytics(string analyticEvent);
    void DispatchAnalytics<TElement>(string analyticEvent, string[] keys, TElement[] elements);
    void DispatchAnalytics<TElement>(string analyticEvent, string key, TElement element);
}
