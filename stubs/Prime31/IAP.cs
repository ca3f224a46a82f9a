// Stand-in for Prime31's combined billing plugin (Prime31.IAP): no store here, so purchases answer unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using StubSupport;

namespace Prime31
{
    public class IAPProduct
    {
        public string productId;
        public string price;
    }

    public static class IAP
    {
        // Test hook: when true, purchases succeed.
        public static bool Paid;

        public static void init(string androidPublicKey)
        {
        }

        // The game runs as the Android build (init takes the Android key), so the Android SKUs are the ones asked.
        public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
        {
            var products = (androidSkus ?? new string[0]).Select(id => new IAPProduct { productId = id, price = "$0.99" }).ToList();
            NextFrame.Run(() => completionHandler?.Invoke(products));
        }

        public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
        {
            bool paid = Paid;
            NextFrame.Run(() => completionHandler?.Invoke(paid, paid ? null : "Purchase not paid: " + productId));
        }
    }
}
