/*
 * Provides the product name used in the About box title and label.
 */
namespace Hélices.Properties
{
    internal static class Resources
    {
        internal const string ProductName = "Hélices";
    }
}
