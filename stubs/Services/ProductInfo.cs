// Stand-in for the maker's MirevexEngine.Purchasing.ProductInfo: a store product's id and price as the store reports it.
namespace MirevexEngine.Purchasing
{
    public class ProductInfo
    {
        readonly string _productId;
        readonly decimal _price;
        readonly string _priceString;

        public string _pProductId { get { return _productId; } }
        public decimal _pPrice { get { return _price; } }
        public string _pPriceString { get { return _priceString; } }

        public ProductInfo(string productId, decimal price, string priceString)
        {
            _productId = productId;
            _price = price;
            _priceString = priceString;
        }
    }
}
