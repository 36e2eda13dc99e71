/*
 * Choice of trace standard: ISO, ASTM, or None.
 */
namespace FendaNor.Common
{
    public enum TraceType
    {
        ISO,
        ASTM,
        None
    }
}
