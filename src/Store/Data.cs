/*
 * Static in-app product catalogue: two lists of packs, each pairing a store id with the amount
 * granted and a price in cents. An extension asks the IAP layer for live store details of a list
 * and hands back FetchedProduct entries that combine those details with each definition's value
 * and cost.
 */
using System;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Store {
	public static class Data {
		public static readonly ProductDef[] ZETIUM = {
			new ProductDef("com.melvifen.orborun.inapp.zetium_pack_10", 10, 99),
			new ProductDef("com.melvifen.orborun.inapp.zetium_pack_33", 33, 299),
			new ProductDef("com.melvifen.orborun.inapp.zetium_pack_60", 60, 499),
			new ProductDef("com.melvifen.orborun.inapp.zetium_pack_130", 130, 999)
		};
		public static readonly ProductDef[] COINS = {
			new ProductDef("com.melvifen.orborun.inapp.coins_pack_4000", 4000, 99),
			new ProductDef("com.melvifen.orborun.inapp.coins_pack_13200", 13200, 299),
			new ProductDef("com.melvifen.orborun.inapp.coins_pack_24000", 24000, 499),
			new ProductDef("com.melvifen.orborun.inapp.coins_pack_52000", 52000, 999)
		};

		/**
		 * @param cost price in hundredths of USD (2.99 => 299)
		 */
		public class ProductDef {
			public readonly string iOsId;
			public readonly string androidId;
			public readonly int value;
			public readonly int cost;

			public ProductDef(string iOsId, string androidId, int value, int cost) {
				this.iOsId = iOsId;
				this.androidId = androidId;
				this.value = value;
				this.cost = cost;
			}

			/// <summary>
			/// Single-id packs reuse one string for both platforms, so id (the Android id) equals
			/// the iOS id as well.
			/// </summary>
			public ProductDef(string id, int value, int cost) : this(id, id, value, cost) {}

			public string id { get { return androidId; } }
		}

		public class FetchedProduct {
			public readonly string title, id, price, description;
			public readonly int value;
			public readonly int cost;

			public FetchedProduct(IAPProduct iap, int value, int cost) {
				title = iap.title;
				id = iap.productId;
				price = iap.price;
				description = iap.description;
				this.value = value;
				this.cost = cost;
			}

			public FetchedProduct(string title, string id, string price, string description, int value, int cost) {
				this.title = title;
				this.id = id;
				this.price = price;
				this.description = description;
				this.value = value;
				this.cost = cost;
			}

			public override string ToString() {
				// Cost is shown in dollars, so 299 prints as c:$2.99; the format puts id first,
				// although title is argument 0.
				return String.Format("IAP[{1}|title:{0}|p:{2}|c:${5}|v:{3}|{4}]", title, id, price, value, description, cost / 100.0);
			}
		}
	}

	public static class DataExtensions {
		#region Request params

		public static void requestProductData(this Data.ProductDef[] productsDef, Action<Data.FetchedProduct[]> handler) {
			IAP.requestProductData(
				productsDef.map(p => p.iOsId), productsDef.map(p => p.androidId),
				list => {
					var products = new Data.FetchedProduct[list.Count];
					for (var i = 0; i < list.Count; i++) {
						var def = productsDef[i];
						// Slot i takes definition i and looks up the returned entry whose
						// productId equals that definition's id, so the order of the store's list
						// does not matter; only list.Count slots are created.
						var product = list.Find(p => p.productId == def.id);
						products[i] = new Data.FetchedProduct(product, def.value, def.cost);
					}
					handler(products);
				}
			);
		}

		#endregion
	}
}
