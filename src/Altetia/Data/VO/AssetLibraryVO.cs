/*
 * Maps a library key to one AssetPackageVO per size key, written as "Key" and a "Sizes" object.
 * When reading, a missing "Key" gives null with a warning, while a missing "Sizes" throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using Altetia.Data.Util;

namespace Altetia.Data.VO
{
    public class AssetLibraryVO : KAbstractDataVO
    {
        public string                           Key;
        public Dictionary<string, AssetPackageVO> Sizes;

        public AssetLibraryVO()
        {
            OptInSerialization();
        }

        public override void SerializeProperties()
        {
            Serialization.SerializeElement("Key", Key);
            Serialization.SerializeDictionaryVO<AssetPackageVO>("Sizes", Sizes);
        }

        public override void DeserializeProperties()
        {
            Key     = Serialization.DeserializeElement<string>("Key");
            Sizes   = Serialization.DeserializeDictionaryVO<AssetPackageVO>("Sizes");
        }
    }
}
