/*
 * Models item price data shaped like JSON responses: TradingItem holds one buy and one sell entry,
 * while ListingItem holds every buy and sell level as ListingDetail rows. ListingItem splits each
 * unit_price into gold, silver and copper by cutting its decimal digit string rather than by
 * arithmetic. It pulls quantity and listings into parallel lists and zips all five back into
 * ExtendedListingDetail rows in newBuys and newSells. For non-negative prices the digit cuts give
 * the same results as dividing by 10000 and 100.
 */
using System.Collections.Generic;
using System.Linq;

namespace gw2API
{
    /// <summary>
    /// Summary price per item: the top buy and sell quantity and unit price, named as the JSON
    /// fields are. Both start at zero, so a response without them reads as zero prices.
    /// </summary>
    public class TradingItem
    {
        public int id { get; set; }
        public ItemPrice buys { get; set; } = new ItemPrice();
        public ItemPrice sells { get; set; } = new ItemPrice();
    }

    /// <summary>
    /// Quantity and unit price for one side of a TradingItem; unit_price stays a single integer
    /// here.
    /// </summary>
    public class ItemPrice
    {
        public int quantity { get; set; }
        public int unit_price { get; set; }
    }

    /// <summary>
    /// Full order book for one item. Each derived list below is recomputed on every read; buys and
    /// sells start empty, so an item no response filled gives no rows.
    /// </summary>
    public class ListingItem
    {
        public int id { get; set; }
        public List<ListingDetail> buys { get; set; } = new List<ListingDetail>();
        public List<ListingDetail> sells { get; set; } = new List<ListingDetail>();

        /// <summary>
        /// Gold is every digit left of the last four: 123456 becomes "12", so 12. A price of 9999
        /// or less has at most four digits and gives 0.
        /// </summary>
        public List<int> buysGoldList 
        {
            get
            {
                return buys.Select(x => x.unit_price).Select(x => {
                    var tmp = x.ToString().ToList();
                    if (tmp.Count > 4)
                    {
                        tmp = tmp.Take(tmp.Count - 4).ToList();
                        return int.Parse(string.Join("", tmp));
                    }
                    return 0;
                }).ToList();
            }
        }

        /// <summary>
        /// Silver is the third and fourth digits from the right, read by reversing, skipping two
        /// and reversing back: 123456 gives 34 and 1005 gives 10. Three digits give just the
        /// leading digit, so 250 gives 2. One or two digits give 0.
        /// </summary>
        public List<int> buysSilverList
        {
            get 
            {
                return buys.Select(x => x.unit_price).Select(x => {
                    var tmp = x.ToString().ToList();
                    tmp.Reverse();
                    if (tmp.Count >= 4)
                    {
                        tmp = tmp.Skip(2).Take(2).ToList();
                        tmp.Reverse();
                        return int.Parse(string.Join("", tmp));
                    }
                    else if (tmp.Count == 3)
                    {
                        return int.Parse(tmp[2].ToString());
                    }
                    return 0;
                }).ToList();
            }
        }
        /// <summary>
        /// Copper is the last two digits: 123456 gives 56, and 1005 gives "05", parsed as 5. A
        /// one-digit price such as 7 is returned whole.
        /// </summary>
        public List<int> buysCopperList
        {
            get
            {
                return buys.Select(x => x.unit_price).Select(x => {
                    var tmp = x.ToString().ToList();
                    tmp.Reverse();
                    if (tmp.Count >= 2)
                    {
                        tmp = tmp.Take(2).ToList();
                        tmp.Reverse();
                        return int.Parse(string.Join("", tmp));
                    }
                    else if (tmp.Count == 1)
                    {
                        return int.Parse(tmp[0].ToString());
                    }
                    return 0;
                }).ToList();
            }
        }

        /// <summary>
        /// Same digit cut as buysGoldList, applied to the sell levels.
        /// </summary>
        public List<int> sellsGoldList
        {
            get
            {
                return sells.Select(x => x.unit_price).Select(x => {
                    var tmp = x.ToString().ToList();
                    if (tmp.Count > 4)
                    {
                        tmp = tmp.Take(tmp.Count - 4).ToList();
                        return int.Parse(string.Join("", tmp));
                    }
                    return 0;
                }).ToList();
            }
        }

        /// <summary>
        /// Same digit cut as buysSilverList, applied to the sell levels.
        /// </summary>
        public List<int> sellsSilverList
        {
            get
            {
                return sells.Select(x => x.unit_price).Select(x => {
                    var tmp = x.ToString().ToList();
                    tmp.Reverse();
                    if (tmp.Count >= 4)
                    {
                        tmp = tmp.Skip(2).Take(2).ToList();
                        tmp.Reverse();
                        return int.Parse(string.Join("", tmp));
                    }
                    else if (tmp.Count == 3)
                    {
                        return int.Parse(tmp[2].ToString());
                    }
                    return 0;
                }).ToList();
            }
        }
        /// <summary>
        /// Same digit cut as buysCopperList, applied to the sell levels.
        /// </summary>
        public List<int> sellsCopperList
        {
            get
            {
                return sells.Select(x => x.unit_price).Select(x => {
                    var tmp = x.ToString().ToList();
                    tmp.Reverse();
                    if (tmp.Count >= 2)
                    {
                        tmp = tmp.Take(2).ToList();
                        tmp.Reverse();
                        return int.Parse(string.Join("", tmp));
                    }
                    else if (tmp.Count == 1)
                    {
                        return int.Parse(tmp[0].ToString());
                    }
                    return 0;
                }).ToList();
            }
        }

        /// <summary>
        /// These projections keep the order of buys or sells, so index i in every derived list
        /// refers to the same price level.
        /// </summary>
        public List<int> buysQuantityList
        { 
            get
            { 
                return buys.Select(x => x.quantity).ToList();
            }
        }

        public List<int> buysListingList
        {
            get
            {
                return buys.Select(x => x.listings).ToList();
            }
        }

        public List<int> sellsQuantityList
        {
            get
            {
                return sells.Select(x => x.quantity).ToList();
            }
        }

        public List<int> sellsListingList
        {
            get
            {
                return sells.Select(x => x.listings).ToList();
            }
        }

        /// <summary>
        /// Zip stops at the shortest input, but all five lists are one-to-one projections of buys
        /// and share its length. Each buy level therefore yields exactly one row, in the same
        /// order. Every read re-runs all five list getters over buys.
        /// </summary>
        public List<ExtendedListingDetail> newBuys
        {
            get
            {
                // Each Zip step copies the fields built so far into a new object, because the
                // anonymous accumulator is an ExtendedListingDetail.
                return buysGoldList.Zip(buysSilverList, (a,b) => new ExtendedListingDetail() { golds = a, silvers = b })
                    .Zip(buysCopperList, (a,b) => new ExtendedListingDetail() { golds = a.golds, silvers = a.silvers, coppers = b })
                    .Zip(buysQuantityList, (a,b) => new ExtendedListingDetail() { golds = a.golds, silvers = a.silvers, coppers = a.coppers, quantity = b })
                    .Zip(buysListingList, (a,b) => new ExtendedListingDetail() { golds = a.golds, silvers = a.silvers, coppers = a.coppers, quantity = a.quantity, listings = b}).ToList();
            }
        }

        /// <summary>
        /// Same zipping as newBuys, over sells; rows carry the split price, quantity and listings
        /// but not the raw unit_price.
        /// </summary>
        public List<ExtendedListingDetail> newSells
        {
            get 
            {
                return sellsGoldList.Zip(sellsSilverList, (a, b) => new ExtendedListingDetail() { golds = a, silvers = b })

                    .Zip(sellsCopperList, (a, b) => new ExtendedListingDetail() { golds = a.golds, silvers = a.silvers, coppers = b })
                    .Zip(sellsQuantityList, (a, b) => new ExtendedListingDetail() { golds = a.golds, silvers = a.silvers, coppers = a.coppers, quantity = b })
                    .Zip(sellsListingList, (a, b) => new ExtendedListingDetail() { golds = a.golds, silvers = a.silvers, coppers = a.coppers, quantity = a.quantity, listings = b }).ToList();
            }
        }
    }

    /// <summary>
    /// One price level, with fields named as the JSON fields are; ListingItem's derived lists split
    /// unit_price.
    /// </summary>
    public class ListingDetail
    {
        public int listings { get; set; }
        public int unit_price { get; set; }
        public int quantity { get; set; }
    }

    /// <summary>
    /// Row built by newBuys and newSells, holding the price as separate gold, silver and copper
    /// parts beside quantity and listings.
    /// </summary>
    public class ExtendedListingDetail
    {
        public int quantity { get; set; }
        public int golds { get; set; }
        public int silvers { get; set; }
        public int coppers { get; set; }
        public int listings { get; set; }
    }
}
