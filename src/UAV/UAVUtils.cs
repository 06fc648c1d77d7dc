/*
 * Declares an empty static UAVUtils class in the HostShare.UAV namespace.
 */
namespace HostShare.UAV;
public static class UAVUtils
{
}
