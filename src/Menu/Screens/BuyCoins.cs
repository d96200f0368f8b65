/*
 * A store screen that sells coin packs. It supplies the coin product list, four static pack
 * textures and a success handler. On a purchase the handler adds the coins to the total and shows
 * a confirmation popup.
 */
using System;
using Menu.Popups;
using UnityEngine;
using Ok = Menu.Popups.Ok;

namespace Menu.Screens
{
	class BuyCoins : Store
	{
		public static TextureDetails[] textures;


		public BuyCoins(ScreenBase previous) : base(previous)
		{
			// Filled once by the first instance and reused by later ones.
			if (textures == null)
			{
				textures = setTextureDetails(new TextureDetails[4], "coins");
			}
		}
		protected override String ANALYTICS_TYPE{ get{ return "coins"; } }

		protected override global::Store.Data.ProductDef[] productDefs
		{
			get { return global::Store.Data.COINS; }
		}

		protected override TextureDetails[] pack
		{
			get { return textures; }
		}

		/// <summary>
		/// The Ok popup is given this store's previous screen, so dismissing it goes past the
		/// store. Coins are added before the popup is created.
		/// </summary>
		protected override void onProductPurchaseSuccess(global::Store.Data.FetchedProduct product)
		{
			GeneralInfo.totalCoins += product.value;
			menu.screen = new Ok(previous,
				"Congratulations, you have bought " + product.value + " coins!");
		}
	}
}
