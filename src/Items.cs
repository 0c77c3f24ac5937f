/*
 * Stores one item's display fields and its buy and sell prices as whole integers. It splits each
 * price into gold, silver and copper at 100 copper per silver and 100 silver per gold. The six
 * split properties are computed on every read from the stored price, so they follow any later
 * change to it.
 */
using System;

namespace gw2API
{
    public class Items
    {
        public string ImageUrl { get; set; }
        public string Name { get; set; }
        public int Id { get; set; }
        public int BuyingPrice { get; set; }
        public int SellingPrice { get; set; }
        public DateTime LastUpdateDate { get; set; }

        /// <summary>
        /// Gold is the whole ten-thousands of the price: 123456 gives 12, and anything under 10000
        /// gives 0.
        /// </summary>
        public int BuyingPriceGold
        {
            get
            {
                if (BuyingPrice >= 10000)
                    return (int)Math.Floor((double)BuyingPrice / 10000);

                return 0;
            }
        }

        /// <summary>
        /// Drops the gold part with % 10000, then takes whole hundreds: 123456 leaves 3456 and
        /// gives 34, and 250 gives 2.
        /// </summary>
        public int BuyingPriceSilver
        {
            get
            {
                double bufSilverPrice;

                if (BuyingPrice >= 10000)
                    bufSilverPrice = BuyingPrice % 10000;
                else
                    bufSilverPrice = BuyingPrice;

                if (bufSilverPrice >= 100)
                    return (int)Math.Floor(bufSilverPrice / 100);

                return 0;
            }
        }

        /// <summary>
        /// Copper is the last two digits: 123456 gives 56 and 250 gives 50. A negative price passes
        /// neither threshold and comes back unchanged.
        /// </summary>
        public int BuyingPriceCopper
        {
            get
            {
                double bufCopperPrice;

                if (BuyingPrice >= 10000)
                    bufCopperPrice = BuyingPrice % 10000;
                else
                    bufCopperPrice = BuyingPrice;

                if (bufCopperPrice >= 100)
                {
                    bufCopperPrice %= 100;
                    return (int)bufCopperPrice;
                }

                return (int)bufCopperPrice;
            }
        }

        /// <summary>
        /// Same split as the buying properties, applied to SellingPrice.
        /// </summary>
        public int SellingPriceGold
        {
            get
            {
                if (SellingPrice >= 10000)
                    return (int)Math.Floor((double)SellingPrice / 10000);

                return 0;
            }
        }

        public int SellingPriceSilver
        {
            get
            {
                double bufSilverPrice;

                if (SellingPrice >= 10000)
                    bufSilverPrice = SellingPrice % 10000;
                else
                    bufSilverPrice = SellingPrice;

                if (bufSilverPrice >= 100)
                    return (int)Math.Floor(bufSilverPrice / 100);

                return 0;
            }
        }

        public int SellingPriceCopper
        {
            get
            {
                double bufCopperPrice;

                if (SellingPrice >= 10000)
                    bufCopperPrice = SellingPrice % 10000;
                else
                    bufCopperPrice = SellingPrice;

                if (bufCopperPrice >= 100)
                {
                    bufCopperPrice %= 100;
                    return (int)bufCopperPrice;
                }

                return (int)bufCopperPrice;
            }
        }
    }
}
