/*
 * Describes one asset package with its flag, bundle version, byte total, CRC and a manifest list
 * of AssetVO entries, each serialized under a key that matches its field name.
 */
using System.Collections.Generic;
using Altetia.Data.Util;

namespace Altetia.Data.VO
{
    public class AssetPackageVO : KAbstractDataVO
    {
        public bool         IsInternal;
        public string       SizeKey;
        public int          AssetBundleVersion;
        public float        BytesTotal;
        public uint         CRC;
        public List<AssetVO> Manifest;

        public AssetPackageVO()
        {
            OptInSerialization();
        }

        public override void SerializeProperties()
        {
            Serialization.SerializeElement("IsInternal", IsInternal);
            Serialization.SerializeElement("SizeKey", SizeKey);
            Serialization.SerializeElement("AssetBundleVersion", AssetBundleVersion);
            Serialization.SerializeElement("BytesTotal", BytesTotal);
            Serialization.SerializeElement("CRC", CRC);
            // Manifest must be non-null when serializing, because SerializeListVO walks through
            // it.
            Serialization.SerializeListVO<AssetVO>("Manifest", Manifest);
        }

        public override void DeserializeProperties()
        {
            // Each scalar missing from the data falls back to its default with a logged warning,
            // so an absent "CRC" reads as 0. An absent "Manifest" throws KeyNotFoundException
            // instead, and a negative CRC in the data throws OverflowException on conversion to
            // uint.
            IsInternal          = Serialization.DeserializeElement<bool>("IsInternal");
            SizeKey             = Serialization.DeserializeElement<string>("SizeKey");
            AssetBundleVersion  = Serialization.DeserializeElement<int>("AssetBundleVersion");
            BytesTotal          = Serialization.DeserializeElement<float>("BytesTotal");
            CRC                 = Serialization.DeserializeElement<uint>("CRC");
            Manifest            = Serialization.DeserializeListVO<AssetVO>("Manifest");
        }
    }
}
