// Stand-in for the maker's store service (MirevexEngine.Purchasing.PurchaseFacade): prices come from Products.json, and every purchase answers unpaid unless a test has set it to pay.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LitJson;
using UnityEngine;

namespace MirevexEngine.Purchasing
{
    public class PurchaseFacade
    {
        const string DEBUG_LOG_PREFIX = "[PurchaseFacade] ";
        const string PRODUCTS_FILE = "Products.json";
        const string CURRENCY_SYMBOL = "£";
        // Price of a product that Products.json does not list.
        const decimal DEFAULT_PRICE = 0.99m;
        // Game time the store takes to answer a purchase, as its dialog would.
        const float STORE_ANSWER_SECONDS = 1f;

        static PurchaseFacade _instance;

        readonly Dictionary<string, decimal> _listedPrices = new Dictionary<string, decimal>();
        readonly Dictionary<string, ProductInfo> _products = new Dictionary<string, ProductInfo>();
        bool _paysForTests;

        public static PurchaseFacade _pInstance
        {
            get
            {
                if (_instance == null)
                    _instance = new PurchaseFacade();
                return _instance;
            }
        }

        PurchaseFacade()
        {
            LoadListedPrices();
        }

        #region Public_Methods

        /// <summary>
        /// The product's info, made on first request from its listed price (or the default price).
        /// </summary>
        public ProductInfo GetProductInfo(string productId)
        {
            if (string.IsNullOrEmpty(productId))
            {
                Debug.LogWarning(DEBUG_LOG_PREFIX + "GetProductInfo: no product id");
                return null;
            }

            ProductInfo info;
            if (!_products.TryGetValue(productId, out info))
            {
                decimal price;
                if (!_listedPrices.TryGetValue(productId, out price))
                    price = DEFAULT_PRICE;

                info = new ProductInfo(price, CURRENCY_SYMBOL + price.ToString("0.00", CultureInfo.InvariantCulture));
                _products.Add(productId, info);
                Debug.Log(DEBUG_LOG_PREFIX + "Product " + productId + " costs " + info._pPriceString);
            }
            return info;
        }

        /// <summary>
        /// Answers after the store's delay: unpaid (false) unless SetPaysForTests(true) was called.
        /// </summary>
        public void Purchase(string productId, Action<bool> onDone)
        {
            ProductInfo info = GetProductInfo(productId);
            bool paid = _paysForTests && info != null;
            Debug.Log(DEBUG_LOG_PREFIX + "Purchase requested: " + productId);

            StandInTimer.After(STORE_ANSWER_SECONDS, delegate ()
            {
                Debug.Log(DEBUG_LOG_PREFIX + "Purchase " + productId + (paid ? ": paid" : ": not paid"));
                if (onDone != null)
                    onDone(paid);
            });
        }

        /// <summary>
        /// Stand-in only: makes later purchases pay (true) or fail (false).
        /// </summary>
        public void SetPaysForTests(bool pays)
        {
            _paysForTests = pays;
            Debug.Log(DEBUG_LOG_PREFIX + "Purchases now " + (pays ? "pay" : "do not pay"));
        }

        #endregion

        #region Private_Methods

        void LoadListedPrices()
        {
            string path = Path.Combine(AppContext.BaseDirectory, PRODUCTS_FILE);
            JsonData prices = JsonFiles.ReadObject(path, DEBUG_LOG_PREFIX,
                "No " + path + "; every product costs " + DEFAULT_PRICE.ToString(CultureInfo.InvariantCulture));
            if (prices == null)
                return;

            foreach (string id in prices.Keys)
            {
                JsonData price = prices[id];
                if (price == null)
                    continue;
                if (price.IsDouble)
                    _listedPrices[id] = (decimal)(double)price;
                else if (price.IsInt)
                    _listedPrices[id] = (int)price;
            }
        }

        #endregion
    }
}
