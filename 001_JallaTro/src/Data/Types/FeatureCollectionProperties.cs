/*
 * Collection-level metadata: language, human-readable and machine content names, and a nullable
 * model version.
 */
using Newtonsoft.Json.Linq;

namespace JallaTro.Data.Types
{
    public class FeatureCollectionProperties
    {
        public string Language { get; set; }
        public string HumanContentName { get; set; }
        
        public string ContentName { get; set; }

        public int? ModelVersion { get; set; }
    }
}
