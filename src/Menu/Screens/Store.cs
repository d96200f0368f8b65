using System;
using com.beltelor.TLPLib.Extensions;
using Scripts.Menu;
using UnityEngine;
using Utils;
using Ok = Menu.Popups.Ok;

namespace Menu.Screens
{
	/// <summary>
	/// In-app purchase screen: one button per pack with its value and price. Packs show the local
	/// definitions until the store answers with its own data.
	/// </summary>
	abstract class Store : ScreenWithParent
	{
		private readonly CommonGUI commonGui;
		private global::Store.Data.FetchedProduct[] products;
		private int selectedIndex;

		protected Store(ScreenBase previous) : base(previous)
		{
			commonGui = new CommonGUI(this, CommonGUI.Options.Builder.backAndCoinsOnly(goBack).build());
		}

		protected abstract String ANALYTICS_TYPE { get; }
		protected abstract global::Store.Data.ProductDef[] productDefs { get; }
		protected abstract TextureDetails[] pack { get; }
		protected abstract void onProductPurchaseSuccess(global::Store.Data.FetchedProduct product);

		/// <summary>
		/// Fills the array with pack buttons in a centred row, using the textures
		/// store/{name}_pack_1 onward and their _highlighted versions.
		/// </summary>
		protected static TextureDetails[] setTextureDetails(TextureDetails[] details, string name)
		{
			var height = Screen.height * 0.4f;
			var width = height * 0.75f;
			var gap = Screen.height * 0.03f;
			var x = Screen.width / 2 - (details.Length * width + (details.Length - 1) * gap) / 2;
			for (var i = 0; i < details.Length; i++)
			{
				var path = "store/" + name + "_pack_" + (i + 1);
				details[i] = new TextureDetails(
					new Rect(x + i * (width + gap), Screen.height * 0.3f, width, height),
					Resources.Load(path) as Texture,
					Resources.Load(path + "_highlighted") as Texture
				);
			}
			return details;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			commonGui.OnEnter();
			products = productDefs.map(def => new global::Store.Data.FetchedProduct(
				null, def.id, string.Format("${0}.{1:D2}", def.cost / 100, def.cost % 100), null, def.value, def.cost
			));
			// The answer is indexed as the definitions are, so it replaces the packs it covers.
			global::Store.DataExtensions.requestProductData(productDefs, fetched => Array.Copy(fetched, products, fetched.Length));
		}

		public override void Update()
		{
			base.Update();
			commonGui.Update();
			if (commonGui.topMenuActive) return;
			if (Controls.genericLeftPressed) selectedIndex--;
			if (Controls.genericRightPressed) selectedIndex++;
			selectedIndex %= products.Length;
			if (selectedIndex < 0) selectedIndex += products.Length;
			if (Controls.actionPressed) buy(products[selectedIndex]);
		}

		public override void OnGUI()
		{
			base.OnGUI();
			commonGui.OnGUI();
			commonGui.mainContentStart();
			for (var i = 0; i < products.Length; i++)
			{
				var product = products[i];
				if (pack[i].button(selectedIndex == i && Device.hasController))
				{
					buy(product);
				}
				OGUI.DrawOutline(pack[i].position, product.value + "\n" + product.price, MenuAssets.Instance.storeTextStyle, Color.black);
			}
			commonGui.mainContentEnd();
		}

		private void buy(global::Store.Data.FetchedProduct product)
		{
			var design = Analytics.instance.get.design;
			design.buyClicked(ANALYTICS_TYPE, product.value);
			IAP.purchaseConsumableProduct(product.id, (paid, error) =>
			{
				if (paid)
				{
					design.buySuccess(ANALYTICS_TYPE, product.value);
					// The cost is in hundredths of USD, so it reaches the report as a whole number.
					Analytics.instance.get.business.bought(product.id, ANALYTICS_TYPE, product.value, "USD", product.cost);
					onProductPurchaseSuccess(product);
				}
				else
				{
					design.buyFailure(ANALYTICS_TYPE, product.value);
					menu.screen = new Ok(this, "The purchase was not completed.");
				}
			});
		}
	}
}
