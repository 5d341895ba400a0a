/*
 * Data container for a server callback listing market products: an array of Product entries and a
 * count. Product holds ids, price, bought flag and a UTC time as plain serializable fields.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ProductsStream : ServerCallBack
{

    public Product[] products;
    public int count;

    [System.Serializable]
    public class Product
    {
        public int id;
        public int user_id;
        public int species_id;
        public int price;
        public bool bought;
        public int utc_time;
        /// <summary>
        /// NonSerialized keeps startTime and endTime out of serialization, so after deserializing
        /// they hold default DateTime until code sets them.
        /// </summary>
        [System.NonSerialized]
        public DateTime startTime;
        [System.NonSerialized]
        public DateTime endTime;

        public Product()
        {
        }

        public Product(int _id, int _user_id, int _species_id, int _price)
        {
            this.id = _id;
            this.user_id = _user_id;
            this.species_id = _species_id;
            this.price = _price;
        }
    }
}
