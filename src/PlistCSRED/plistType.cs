/*
 * Declares the same three format choices in its own namespace, with Auto as the default zero
 * value.
 */
namespace PlistCSRED
{
    public enum plistType
    {
        Auto,
        Binary,
        Xml
    }
}
