/*
 * Checks that JSON from the trading and item data deserializes into the model classes and that
 * those classes derive the values the program reads. Each test builds JSON text by hand, passes it
 * through Newtonsoft.Json, and asserts on the resulting objects. Together the tests cover name
 * lists, price summaries, a saved list round trip, and listing rows split into gold, silver and
 * copper. The tests share no state and can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xunit;

namespace gw2API.Tests
{
    public class ModelTests
    {
        [Fact]
        public void NameListReadsIdAtIndexZeroAndNameAtIndexOne()
        {
            // Each inner array mixes a number and a string, so the element type must accept both;
            // the id comes back as text, which is why the asserts parse it.
            var mydata = JsonConvert.DeserializeObject<ItemAndName.MyData>(
                "{\"items\":[[24,\"Some name\"],[19721,\"Other name\"]]}");

            Assert.Equal(2, mydata.Items.Count);
            Assert.Equal(24, int.Parse(mydata.Items[0][0]));
            Assert.Equal("Some name", mydata.Items[0][1]);
            Assert.Equal(19721, int.Parse(mydata.Items[1][0]));
            Assert.Equal("Other name", mydata.Items[1][1]);
        }

        [Fact]
        public void PricesReadForOneIdAndForSeveralIds()
        {
            TradingItem one = JsonConvert.DeserializeObject<TradingItem>(
                "{\"id\":24,\"buys\":{\"quantity\":5,\"unit_price\":101},\"sells\":{\"quantity\":7,\"unit_price\":203}}");
            // A single object and an array of the same shape both deserialize, and the list keeps
            // the input order.
            Assert.Equal(101, one.buys.unit_price);
            Assert.Equal(203, one.sells.unit_price);

            List<TradingItem> several = JsonConvert.DeserializeObject<List<TradingItem>>(
                "[{\"id\":24,\"buys\":{\"quantity\":1,\"unit_price\":11},\"sells\":{\"quantity\":1,\"unit_price\":12}}," +
                "{\"id\":19721,\"buys\":{\"quantity\":1,\"unit_price\":21},\"sells\":{\"quantity\":1,\"unit_price\":22}}]");
            Assert.Equal(new[] { 24, 19721 }, several.Select(x => x.id));
            Assert.Equal(new[] { 11, 21 }, several.Select(x => x.buys.unit_price));
            Assert.Equal(new[] { 12, 22 }, several.Select(x => x.sells.unit_price));

            // A body with neither buys nor sells still gives zero prices, so TradingItem must
            // create its buys and sells objects itself; if they were left null, these asserts
            // would throw.
            TradingItem notFound = JsonConvert.DeserializeObject<TradingItem>("{\"text\":\"no such id\"}");
            Assert.Equal(0, notFound.buys.unit_price);
            Assert.Equal(0, notFound.sells.unit_price);
        }

        [Fact]
        public void SavedListLoadsBackWithItsFields()
        {
            var date = new DateTime(2026, 12, 13, 10, 30, 0);
            var saved = new List<Items>
            {
                new Items() { Id = 24, Name = "Some name", BuyingPrice = 1234567, SellingPrice = 20503, LastUpdateDate = date, ImageUrl = "https://example.org/24.png" }
            };

            // A list saved as JSON text must load back with every field equal, including the
            // DateTime.
            string text = JsonConvert.SerializeObject(saved);
            List<Items> loaded = JsonConvert.DeserializeObject<List<Items>>(text);

            Items item = Assert.Single(loaded);
            Assert.Equal(24, item.Id);
            Assert.Equal("Some name", item.Name);
            Assert.Equal(1234567, item.BuyingPrice);
            Assert.Equal(20503, item.SellingPrice);
            Assert.Equal(date, item.LastUpdateDate);
            Assert.Equal("https://example.org/24.png", item.ImageUrl);
        }

        [Fact]
        public void ListingsSplitIntoGoldSilverAndCopperRows()
        {
            ListingItem o = JsonConvert.DeserializeObject<ListingItem>(
                "{\"id\":24," +
                "\"buys\":[{\"listings\":2,\"unit_price\":1234567,\"quantity\":30},{\"listings\":1,\"unit_price\":503,\"quantity\":4}]," +
                "\"sells\":[{\"listings\":3,\"unit_price\":20503,\"quantity\":9},{\"listings\":5,\"unit_price\":7,\"quantity\":6}]}");

            // Each unit_price is a copper count, with 100 copper to a silver and 100 silver to a
            // gold: 1234567 gives 123 gold, 45 silver and 67 copper. Likewise 503 gives 0, 5, 3,
            // and 7 gives 0, 0, 7.
            var buys = o.newBuys;
            Assert.Equal(2, buys.Count);
            Assert.Equal((123, 45, 67, 30, 2), (buys[0].golds, buys[0].silvers, buys[0].coppers, buys[0].quantity, buys[0].listings));
            Assert.Equal((0, 5, 3, 4, 1), (buys[1].golds, buys[1].silvers, buys[1].coppers, buys[1].quantity, buys[1].listings));

            var sells = o.newSells;
            Assert.Equal(2, sells.Count);
            Assert.Equal((2, 5, 3, 9, 3), (sells[0].golds, sells[0].silvers, sells[0].coppers, sells[0].quantity, sells[0].listings));
            Assert.Equal((0, 0, 7, 6, 5), (sells[1].golds, sells[1].silvers, sells[1].coppers, sells[1].quantity, sells[1].listings));

            // A ListingItem built without JSON must give empty row lists, not null ones.
            ListingItem failed = new ListingItem();
            Assert.Empty(failed.newBuys);
            Assert.Empty(failed.newSells);
        }
    }
}
