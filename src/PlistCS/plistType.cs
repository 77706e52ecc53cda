/*
 * Declares three plist format choices, where Auto is 0 and so the default.
 */
namespace PlistCS
{
	public enum plistType
	{
		Auto,
		Binary,
		Xml
	}
}
