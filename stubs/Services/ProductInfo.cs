// Stand-in for the maker's MirevexEngine.Purchasing.ProductInfo: a store product's price as the store reports it.
namespace MirevexEngine.Purchasing
{
    public class ProductInfo
    {
        readonly decimal _price;
        readonly string _priceString;

        public decimal _pPrice { get { return _price; } }
        public string _pPriceString { get { return _priceString; } }

        public ProductInfo(decimal price, string priceString)
        {
            _price = price;
            _priceString = priceString;
        }
    }
}
