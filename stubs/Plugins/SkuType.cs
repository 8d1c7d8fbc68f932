// Stand-in for the ad and in-app-purchase SDK: the product kinds of PurchaseById.
public enum SkuType
{
    INAPP
}
