public class PurchaseInfo
{
    public string orderId;
    public string productId;
    public string purchasePayload;
    public string purchaseState;
    public long purchaseTime;
}
