// Stand-in for Vuforia's VuforiaUnity: its init error codes and dataset storage types.
namespace Vuforia
{
    public static class VuforiaUnity
    {
        public enum InitError
        {
            INIT_EXTERNAL_DEVICE_NOT_DETECTED, INIT_LICENSE_ERROR_MISSING_KEY, INIT_LICENSE_ERROR_INVALID_KEY,
            INIT_LICENSE_ERROR_NO_NETWORK_TRANSIENT, INIT_LICENSE_ERROR_NO_NETWORK_PERMANENT, INIT_LICENSE_ERROR_CANCELED_KEY,
            INIT_LICENSE_ERROR_PRODUCT_TYPE_MISMATCH, INIT_DEVICE_NOT_SUPPORTED, INIT_ERROR, INIT_SUCCESS
        }

        public enum StorageType { STORAGE_APPRESOURCE }
    }
}
