/*
 * Log severity levels, from NONE through ERROR, then UNRESTRICTED.
 */
namespace FendaNor.Common.Logging
{
    public enum LogLevel
    {
        NONE,
        DEBUG,
        INFO,
        WARNING,
        ERROR,
        UNRESTRICTED
    }
}
