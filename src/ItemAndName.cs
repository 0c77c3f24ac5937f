/*
 * Nests a data shape holding a list of string lists.
 */
using System.Collections.Generic;

namespace gw2API
{
    class ItemAndName
    {
        public class MyData
        {
            public List<List<string>> Items { get; set; }
        }
    }
}
