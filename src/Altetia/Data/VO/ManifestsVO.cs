using System.Collections.Generic;
using Altetia.Data.Util;

namespace Altetia.Data.VO
{
    /// <summary>
    /// ManifestsVO contains a list of different manifests we want to load (each size can have a manifest)
    /// </summary>
    public class ManifestsVO : KAbstractDataVO
    {   
        /// <summary>
        /// Maps each manifest's key to its resource location.
        /// </summary>
        public Dictionary<string, string>    ManifestResourceLocations;

        public ManifestsVO()
        {
            OptInSerialization();
        }

        public override void SerializeProperties()
        {
            Serialization.SerializeDictionary<string>("ManifestResourceLocations", ManifestResourceLocations);
        }

        public override void DeserializeProperties()
        {
            ManifestResourceLocations   = Serialization.DeserializeDictionary<string>("ManifestResourceLocations");
        }
    }
}
