/*
 * Holds an item's name, numeric id and icon string, all lowercase-named.
 */
namespace gw2API
{
    public class DetailItem
    {
        public string name { get; set; }
        public int id { get; set; }
        public string icon { get; set; }
    }
}
