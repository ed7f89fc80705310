/*
 * Holds one compile-time flag, IsNeedConnnetPlatform, fixed to true.
 */
namespace CommonTools.Model
{
    public class NetworkModel
    {
        public const bool IsNeedConnnetPlatform = true;
    }
}
