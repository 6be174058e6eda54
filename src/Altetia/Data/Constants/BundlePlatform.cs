/*
 * Holds four platform name strings as constants for use by other code.
 */
namespace Altetia.Data.Constants
{
    public class BundlePlatform
    {
        public const string ANDROID    = "Android";
        public const string BLACKBERRY = "Blackberry";
        public const string IOS        = "iOS";
        public const string DESKTOP    = "Desktop";

        public BundlePlatform()
        {
        }
    }
}
