/*
 * Callback that receives one ScanResult and returns a bool.
 */
namespace TeamUtility.IO
{
    public delegate bool ScanHandler(ScanResult result);
}
