/*
 * Declares a public class whose only member is an empty parameterless constructor.
 */
namespace ResCheckLicense {
    
    public class ResourceCheckLicense {
        
        public ResourceCheckLicense() {
        }
    }
}
