/*
 * Declares LICENSE, a set of license result codes nested in an otherwise empty Responses class;
 * its eleven members take the default values zero through ten.
 */
namespace LicenseModels.Tools
{
    public class Responses
    {

        public Responses()
        {
        }

        public enum LICENSE
        {
            VALID_LICENSE,
            NEW_LICENSE,
            INVALID_LICENSE,
            CONNECTION_ERROR,
            MACHINE_LIMIT_REACHED,
            LICENSE_NOT_OWNED,
            UPDATE_REQUIRED,
            LOCAL_DATA,
            USER_LIMIT_REACHED,
            SEAT_LIMIT_REACHED,
            LICENSE_EXPIRED
        }




    }
}
