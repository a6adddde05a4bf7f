// Stand-in for Microsoft.Phone.Tasks.MarketplaceDetailTask and MarketplaceContentType (the Windows Phone launcher that
// opens an application's store page; there is no phone or store here). Only the members the project calls: Show does
// nothing.
namespace Microsoft.Phone.Tasks
{
    /// <summary>
    /// The kind of content a marketplace page shows.
    /// </summary>
    public enum MarketplaceContentType
    {
        Applications
    }

    /// <summary>
    /// Opens the marketplace page of an application: there is no marketplace here.
    /// </summary>
    public sealed class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }

        public void Show()
        {
        }
    }
}
