/*
 * Pairs an asset key with a path and serializes both as strings under "Key" and "Path"; if either
 * is missing on read it becomes null and a warning is logged.
 */
using Altetia.Data.Util;

namespace Altetia.Data.VO
{
    public class AssetVO : KAbstractDataVO
    {
        public string Key;
        public string Path;

        public AssetVO()
        {
            OptInSerialization();
        }

        public override void SerializeProperties()
        {
            Serialization.SerializeElement("Key", Key);
            Serialization.SerializeElement("Path", Path);
        }

        public override void DeserializeProperties()
        {
            Key     = Serialization.DeserializeElement<string>("Key");
            Path    = Serialization.DeserializeElement<string>("Path");
        }
    }
}
