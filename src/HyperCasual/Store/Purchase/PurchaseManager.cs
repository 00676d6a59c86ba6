/*
 * Reports ownership by asking the store for receipts. HasAnyOfProduct is true when any id has one,
 * and false for a null or empty list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;

namespace HyperCasual.Store.Purchase
{
    /// <summary>
    /// 購入済みかどうかをストアのレシートで確かめる。
    /// </summary>
    public class PurchaseManager : SingletonMonoBehaviour<PurchaseManager>
    {
        public bool HasProduct(string productId)
        {
            return AppStore.HasReceipt(productId);
        }

        public bool HasAnyOfProduct(IEnumerable<string> productIds)
        {
            return productIds != null && productIds.Any(this.HasProduct);
        }
    }
}
