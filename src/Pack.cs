 /// <summary>
 /// Plain data for a purchasable pack; the constructor narrows the double price to a float.
 /// </summary>
 public class Pack {
	public string name;
	public string currency;
	public string description;
	public int id;
	public float price;

	public Pack(string _name, string _currency, double _price, string _description, int _id) {
		name = _name;
		currency = _currency;
		description = _description;
		id = _id;
		price = (float) _price;
	}
}
