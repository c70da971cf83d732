/*
 * Holds the Application Insights instrumentation key as a compile-time constant.
 */
namespace QuanoRix.Downloader.Common
{
    public static class AppConfig
    {
        public const string ApplicationInsightsKey = "YOUR_INSTRUMENTATION_KEY";
    }
}
