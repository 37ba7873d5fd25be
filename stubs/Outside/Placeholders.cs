// Stand-ins for the mobile ads SDK (GoogleMobileAds.Api) and the store plug-in (Stores): the scripts
// only name these namespaces in using lines, so each holds one empty internal type.
namespace GoogleMobileAds.Api
{
    internal static class GoogleMobileAdsPlaceholder
    {
    }
}

namespace Stores
{
    internal static class StoresPlaceholder
    {
    }
}
