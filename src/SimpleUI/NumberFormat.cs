/*
 * Number display choices for SimpleUI; full is zero, the default value.
 */
namespace SimpleUI
{
    public enum NumberFormat
    {
        full,
        metricPrefix,
        metricPrefixSigned
    }
}
