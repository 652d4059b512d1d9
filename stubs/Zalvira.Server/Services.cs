// Stand-in for the company's servers: the auction WCF service's operations the app calls, and the desktop's DirectLink service.
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Zalvira.Biz.Barcodes;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.DirectLink;
using Zalvira.WCF.Core;

namespace Zalvira.Server
{
    /// <summary>IAuctionContract's operations by their contract names and parameters; each call is opened by its token.</summary>
    public sealed class AuctionService : SoapService
    {
        private readonly Store store;

        public AuctionService(Store store) => this.store = store;

        public bool IsWCFServiceAvailable() => true;

        public Order GetOrder(NeatokenSlim token, int orderID)
        {
            store.FromNeatoken(token);
            return store.Order(orderID) ?? throw new FaultException($"Order {orderID} was not found.");
        }

        public List<Order> GetOrders(NeatokenSlim token, OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex, int limit) =>
            store.QueryOrders(store.FromNeatoken(token), filterMode, inventoryQuery, startIndex, limit);

        public List<OrderItem> GetOrderItems(NeatokenSlim token, OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex, int limit, bool useBareBones) =>
            store.QueryOrderItems(store.FromNeatoken(token), filterMode, inventoryQuery, startIndex, limit);

        /// <summary>GoodwillFinds order items ready for picking, oldest payment first.</summary>
        public List<OrderItem> GetGoodwillFindsOrderItemsForPicking(NeatokenSlim token, InventoryQuery inventoryQuery, int limit, bool useBarBones)
        {
            var session = store.FromNeatoken(token);
            if (inventoryQuery != null) inventoryQuery.SortWarehouseLocation = null;
            return store.QueryOrderItems(session, OrderItemFilterMode.Orders, inventoryQuery, 0, limit);
        }

        public OrderItem GetOrderItem(NeatokenSlim token, long orderItemID)
        {
            store.FromNeatoken(token);
            return store.QueryOrderItems(null, OrderItemFilterMode.All, null, 0, int.MaxValue).FirstOrDefault(oi => oi.OrderItemID == orderItemID)
                ?? throw new FaultException($"Order item {orderItemID} was not found.");
        }

        public Order GetOrderByItemID(NeatokenSlim token, AuctionItemBarcode barcode, bool returnUnshipped)
        {
            store.FromNeatoken(token);
            return store.OrderByItem(barcode?.ItemID ?? 0, returnUnshipped);
        }

        public Order UpdateOrder(NeatokenSlim token, Order order) => store.UpdateOrder(store.FromNeatoken(token), order);

        public Product UpdateProduct(NeatokenSlim token, Product product, bool notifyMarketplace, bool allowExternalIDChange) =>
            store.UpdateProduct(store.FromNeatoken(token), product);

        public Product EndProduct(NeatokenSlim token, ProductID product, EndListingReasons reason)
        {
            store.FromNeatoken(token);
            return store.EndProduct(product, reason);
        }

        public ListProductResult ListProduct(NeatokenSlim token, ProductID productID, bool queueOnBackend) =>
            store.ListProduct(store.FromNeatoken(token), productID, queueOnBackend);
    }

    /// <summary>
    /// The desktop's side of DirectLink: a scanned item opens its product in the "editor" (refused while the editor
    /// still waits for photos of another product, or for an unknown item); uploaded photos join that product.
    /// </summary>
    public sealed class DirectLinkService : SoapService
    {
        private readonly Store store;

        public DirectLinkService(Store store) => this.store = store;

        public bool IsServiceAvailable() => true;

        public bool ScanItemForPhotography(DirectLinkToken token, AuctionItemBarcode item) => store.OpenEditor(item?.ItemID ?? 0);

        public void UploadListingImageData(DirectLinkToken token, ProductImageData listignImageData) => UploadProductImageData(token, listignImageData);

        public void UploadProductImageData(DirectLinkToken token, ProductImageData productImageData)
        {
            if (productImageData?.RawBytes == null || productImageData.RawBytes.Length == 0) throw new FaultException("No image data was sent.");
            store.AddEditorImage(productImageData.RawBytes, productImageData.Extension, BaseUrl);
        }
    }
}
