/*
 * Tracks a list of trading-post items with their buy and sell unit prices and icon URLs, and shows
 * them in a grid. At start-up it reads a key file, fills a name-to-id map from a cached name list
 * (or downloads one), and loads a saved item list; these calls are not awaited, so the download
 * and the load can finish after the constructor returns. Items are added by name through the map
 * and priced with single-id requests. Refreshes fetch every tracked price in one comma-separated
 * request and rebuild the list by joining on id. Every change to trackingItems is followed by
 * UpdateTrackingItemGrid. An optional BackgroundWorker counts down the interval and runs each
 * refresh on the UI thread through Dispatcher.
 */
using System.Windows;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Net.Http;
using System.Collections.Generic;

namespace gw2API
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Whole text of key.txt, including any trailing newline, when that file exists; otherwise
        /// null.
        /// </summary>
        public string key;
        /// <summary>
        /// Replaced by JsonToDict with the keys of NameToId; the suggestion list filters it.
        /// </summary>
        public List<string> itemNames = new List<string>();
        /// <summary>
        /// Toggled by the start/stop button and polled by the worker loop each second.
        /// </summary>
        private bool isAutoUpdating = false;
        /// <summary>
        /// The current worker; the loop compares its own sender to this field, so a worker replaced
        /// by a restart stops itself.
        /// </summary>
        private BackgroundWorker bgWorker;
        /// <summary>
        /// Item name to id; when the name list repeats a name, the last id read wins.
        /// </summary>
        public Dictionary<string, int> NameToId = new Dictionary<string, int>();
        /// <summary>
        /// Replaced as a whole by joins and loads rather than edited in place, so the grid must be
        /// rebound after each change.
        /// </summary>
        private List<Items> trackingItems = new List<Items>();

        /// <summary>
        /// Minutes between automatic refreshes; 1 gives a 60-second countdown, 0.5 gives 30.
        /// </summary>
        public float updateInterval = 1;

        public MainWindow()
        {
            InitializeComponent();
            CheckIfKeyFileExist();
            GetItemIDAndName();
            CheckIfSavedFileExist();
            AutoUpdateTimer.Text = $"{updateInterval * 60}";
        }

        /// <summary>
        /// An empty list would build a request with no ids, so the refresh is skipped.
        /// </summary>
        private void UpdatePriceButtonClick(object sender, RoutedEventArgs e)
        {
            if (trackingItems.Count != 0) UpdateAllPrice();
        }

        private async void UpdateAllPrice() //get data for "TradingItem".
        {
            // Two tracked ids such as 12 and 34 become "12,34" for the ids query.
            IEnumerable<string> idparam = trackingItems.Select(item => item.Id.ToString());
            string idlist = string.Join(",", idparam);
            await GetAllPriceFromApi(idlist);
            // GetAllPriceFromApi assigns a new list, so the grid is rebound only after the await.
            UpdateTrackingItemGrid();
        }

        /// <summary>
        /// The response body is deserialized without a status check; any exception, including the
        /// one-minute timeout, gives a new TradingItem.
        /// </summary>
        private async Task<TradingItem> GetSinglePriceFromApi(int id)
        {
            string url = "https://api.guildwars2.com/v2/commerce/prices?id=" + id;
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(1);
                    var json = await (await httpClient.GetAsync(url)).Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<TradingItem>(json);
                }
            }
            catch
            {
                return new TradingItem();
            }
        }

        /// <summary>
        /// Joined rows keep the order of trackingItems. A body that is not a JSON array throws
        /// during deserialization, and the catch leaves the list unchanged.
        /// </summary>
        private async Task GetAllPriceFromApi(string idList)
        {
            var url = "https://api.guildwars2.com/v2/commerce/prices?ids=" + idList;
            try
            {
                using (var httpClient = new HttpClient())
                {
                    var response = await httpClient.GetAsync(url);
                    var json = await response.Content.ReadAsStringAsync();
                    List<TradingItem> o = JsonConvert.DeserializeObject<List<TradingItem>>(json);
                    // Inner join on id: tracked items missing from the response are dropped from
                    // the list; items added after the request went out are kept at the end.
                    trackingItems = trackingItems.Join(o,
                        trackingItem => trackingItem.Id,
                        tradingItem => tradingItem.id,
                        (trackingItem, tradingItem) => new Items()
                        {
                            Id = trackingItem.Id,
                            Name = trackingItem.Name,
                            BuyingPrice = tradingItem.buys.unit_price,
                            SellingPrice = tradingItem.sells.unit_price,
                            LastUpdateDate = DateTime.Now,
                            ImageUrl = trackingItem.ImageUrl
                        }
                        ).Concat(trackingItems.Where(
                            trackingItem => !idList.Split(',').Contains(trackingItem.Id.ToString()))).ToList();
                    return;
                }
            }
            catch
            {
                MessageBox.Show("Error occur when getting price data.");
            }
            
        }

        /// <summary>
        /// Returns the item's icon URL, or "" on any exception, which the detail window then skips.
        /// </summary>
        private async Task<string> GetSingleIconFromApi(int id)
        {
            string url = "https://api.guildwars2.com/v2/items?id=" + id;
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(1);
                    var json = await (await httpClient.GetAsync(url)).Content.ReadAsStringAsync();
                    DetailItem o = JsonConvert.DeserializeObject<DetailItem>(json);
                    return o.icon;
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Unlike the price refresh, this checks the status code and has no catch, so network and
        /// JSON exceptions reach the caller.
        /// </summary>
        private async Task GetAllIconFromApi(string idList)
        {
            var url = "https://api.guildwars2.com/v2/items?ids=" + idList;
            using (var httpClient = new HttpClient())
            {
                var response = await httpClient.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    List<DetailItem> o = JsonConvert.DeserializeObject<List<DetailItem>>(json);
                    // Same inner join as the price refresh, so items the API does not return
                    // vanish; LastUpdateDate is carried over.
                    trackingItems = trackingItems.Join(o,
                    ti => ti.Id,
                    di => di.id,
                    (ti, di) => new Items()
                    {
                        Id = ti.Id,
                        Name = ti.Name,
                        BuyingPrice = ti.BuyingPrice,
                        SellingPrice = ti.SellingPrice,
                        LastUpdateDate = ti.LastUpdateDate,
                        ImageUrl = di.icon
                    }
                    ).ToList();
                }
            }
        }

        private void CheckIfKeyFileExist()
        {
            if (File.Exists(".\\key.txt"))
            {
                using (StreamReader reader = new StreamReader(".\\key.txt"))
                {
                    this.key = reader.ReadToEnd();
                }
            }
        }

        private void UpdateTrackingItemGrid()
        {
            // Clearing first makes the grid re-read the list even when the same List instance is
            // reassigned, as after Add, because List raises no change events.
            this.TrackingItemGrid.ItemsSource = null;
            this.TrackingItemGrid.ItemsSource = trackingItems;
            // Lets SelectedValue report an item's Id.
            this.TrackingItemGrid.SelectedValuePath = "Id";
        }

        /// <summary>
        /// Names must match exactly, case included, both in the tracked list and in NameToId; a
        /// name not in the map does nothing and shows no message. The icon and price requests run
        /// one after the other.
        /// </summary>
        private async void UpdateItemButton_Click(object sender, RoutedEventArgs e)
        {
            string newItemName = UpdateItemTextBox.Text;
            if (!trackingItems.Exists(x => x.Name == newItemName))
            {
                if (NameToId.TryGetValue(newItemName, out int newItemId))
                {
                    string imageUrl = await GetSingleIconFromApi(newItemId);
                    // On failure this returns an empty TradingItem, whose buys and sells read as
                    // zero prices.
                    TradingItem o = await GetSinglePriceFromApi(newItemId);
                    trackingItems.Add(new Items()
                        {
                            Name = newItemName,
                            Id = newItemId,
                            BuyingPrice = o.buys.unit_price,
                            SellingPrice = o.sells.unit_price,
                            LastUpdateDate = DateTime.Now,
                            ImageUrl = imageUrl
                        }
                    );

                    UpdateTrackingItemGrid();
                }
            }
            else
            {
                MessageBox.Show("'" + newItemName + "' already exist.", "Info", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void NewItemListBoxContentChanged(object sender, TextChangedEventArgs e)
        {
            // Leading and trailing spaces are trimmed and case is ignored, so "  mith" matches
            // "Mithril Ore". Empty text leaves the previous suggestions showing.
            string itemPrefix = NewItemTextBox.Text.Trim().ToLower();
            if (itemPrefix != "" && itemPrefix != null)
            {
                // The query is lazy and runs again whenever the list box enumerates it, always
                // reading the current itemNames.
                var items = itemNames.OrderBy(item => item)
                                    .Where(item => item.ToLower().Trim().StartsWith(itemPrefix));
                NewItemList.ItemsSource = items; //item listbox
            }
        }

        private void NewItemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (NewItemList.SelectedItem != null)
                {
                    // With no SelectedValuePath set, SelectedValue is the name string itself;
                    // exceptions here are swallowed.
                    UpdateItemTextBox.Text = NewItemList.SelectedValue.ToString();
                }
            }
            catch (Exception)
            {

            }
        }

        private void DeleteAllItemButtonClick(object sender, RoutedEventArgs e)
        {
            // Only the in-memory list is cleared; items.json keeps its last saved content.
            trackingItems.Clear();
            UpdateTrackingItemGrid();
        }

        private async void SaveAllItemButtonClick(object sender, RoutedEventArgs e)
        {
            // An empty list is not written, so an existing items.json is never overwritten with an
            // empty list.
            if (trackingItems.Count == 0)
            {
                MessageBox.Show("There is no item on the list", "info", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // StreamWriter truncates items.json and then writes the whole list.
            using (var stream = new StreamWriter(".\\items.json"))
            {
                string text = JsonConvert.SerializeObject(trackingItems);
                await stream.WriteAsync(text);
            }
            MessageBox.Show("Save Items successfully", "info", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void LoadListButtonClick(object sender, RoutedEventArgs e)
        {
            // Replaces the current list with the file's contents, discarding unsaved additions and
            // deletions.
            CheckIfSavedFileExist();
        }

        private async void CheckIfSavedFileExist()
        {
            if (File.Exists(".\\items.json"))
            {
                await LoadSavedFile();
            }
            // Runs whether or not the file exists, so the grid is bound at start-up either way.
            UpdateTrackingItemGrid();
        }

        private async Task LoadSavedFile()
        {
            using (var reader = new StreamReader(".\\items.json"))
            {
                String data = await reader.ReadToEndAsync();
                // Stored prices and dates are restored as saved; no refresh is triggered.
                trackingItems = JsonConvert.DeserializeObject<List<Items>>(data);
            }
        }

        private async void GetItemIDAndName()
        {
            // test.json caches the name list; once it exists it is read and never downloaded
            // again.
            if (File.Exists(".\\test.json"))
            {
                var temp = File.ReadAllText(".\\test.json");
                ItemAndName.MyData mydata = JsonConvert.DeserializeObject<ItemAndName.MyData>(temp);
                JsonToDict(mydata);
            }
            else
            {
                await DownloadItemAndNameFile();
            }
        }

        private void JsonToDict(ItemAndName.MyData mydata)
        {
            // Each entry is an id string then a name, e.g. ["123","Copper Ore"] sets
            // NameToId["Copper Ore"] = 123; int.Parse throws on a non-numeric id.
            foreach (var item in mydata.Items)
            {
                NameToId[item[1]] = int.Parse(item[0]);
            }
            itemNames = NameToId.Keys.ToList();
        }

        public async Task DownloadItemAndNameFile()
        {
            // Plain http, unlike the other requests.
            var url = "http://api.gw2tp.com/1/bulk/items-names.json";
            using (var httpClient = new HttpClient())
            {
                try
                {
                    HttpResponseMessage response = await httpClient.GetAsync(url);
                    // Any failure, including a non-success status, is reported and ends with no
                    // cache file and an empty name map.
                    response.EnsureSuccessStatusCode();
                    var str = await response.Content.ReadAsStringAsync();
                    ItemAndName.MyData jsonResponse = JsonConvert.DeserializeObject<ItemAndName.MyData>(str);
                    // The cache is written back from the parsed object, so test.json has the same
                    // MyData shape that GetItemIDAndName reads later.
                    var text = JsonConvert.SerializeObject(jsonResponse);
                    using (var stream = new StreamWriter(".\\test.json"))
                    {
                        await stream.WriteAsync(text);
                    }
                    MessageBox.Show("Download finish", "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                    JsonToDict(jsonResponse);
                }
                catch (Exception)
                {
                    MessageBox.Show("Error occur when downloading item names.");
                    return;
                }
            }
        }

        private void InputKeyButtonClick(object sender, RoutedEventArgs e)
        {
            InputKeyWindow keyWindow = new InputKeyWindow
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = this
            };
            // Modal; nothing is read back from the key window here.
            keyWindow.ShowDialog();
        }

        private void DeleteRowButtonClick(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            // The button's DataContext is the bound row, so this finds the row the button sits in.
            Items rowData = (Items)btn.DataContext;
            try
            {
                // Removes every entry with that Id, so duplicates go too.
                trackingItems.RemoveAll(x => x.Id.Equals(rowData.Id));
                UpdateTrackingItemGrid();
            }
            catch { }
        }

        private void AutoUpdateConfigurationButtonClick(object sender, RoutedEventArgs e)
        {
            AutoUpdatePriceConfigurationWindow configurationWindow = new AutoUpdatePriceConfigurationWindow
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = this,
                UpdateIntervalTextBox = { Text = updateInterval.ToString() }
            };
            configurationWindow.ShowDialog();
            // The text is read after the dialog closes; unparseable text keeps the old interval. A
            // value of 0 or below makes the worker skip the countdown and refresh back to back.
            if (float.TryParse(configurationWindow.UpdateIntervalTextBox.Text, out float newInterval))
            {
                updateInterval = newInterval;
                AutoUpdateTimer.Text = $"{updateInterval * 60}";
            }
        }

        private void StartAutoUpdateButtonClick(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            if (isAutoUpdating)
            {
                isAutoUpdating = false;

                btn.Content = "Start Auto Update";
                AutoUpdateLabel.Text = "Auto update stopped";
                // The loop ends by seeing the flag, not through Dispose.
                bgWorker.Dispose();
            }
            else
            {
                isAutoUpdating = true;
                btn.Content = "Stop Auto Update";
                AutoUpdateLabel.Text = "Auto update running:";
                // A fresh worker on each start; a loop left over from an earlier worker sees that
                // sender differs and returns.
                bgWorker = new BackgroundWorker();
                bgWorker.DoWork += TimerUpdateGrid;
                bgWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// As an async void handler, DoWork returns to the BackgroundWorker at the first await; the
        /// loop then continues on whichever pool thread resumes it, so Thread.Sleep never blocks
        /// the UI.
        /// </summary>
        private async void TimerUpdateGrid(object sender, DoWorkEventArgs e)
        {
            // Stopping clears the flag and a restart replaces bgWorker; the loop notices within one
            // second of sleep, or after an in-flight price request finishes.
            while (isAutoUpdating && sender == bgWorker)
            {
                // Truncated to whole seconds: 1.5 minutes gives 90 ticks, 0.01 gives 0.
                int countDown = (int)(updateInterval * 60);
                while (countDown > 0)
                {
                    if (isAutoUpdating && sender == bgWorker)
                    {
                        countDown -= 1;
                        Thread.Sleep(1000);
                        // Shows the seconds left, reaching 0 just before the refresh.
                        Dispatcher.Invoke(() => { this.AutoUpdateTimer.Text = countDown.ToString(); });
                    }
                    else return;
                }
                // trackingItems is read and replaced on the UI thread only, where items are also
                // added, deleted and loaded.
                IEnumerable<string> idparam = trackingItems.Select(item => item.Id.ToString());
                // The Select above is lazy, so trackingItems is only enumerated here inside
                // Invoke.
                string idlist = Dispatcher.Invoke(() => string.Join(",", idparam));
                // Invoke starts the request on the UI thread and returns its Task; awaiting it
                // holds the loop until the list has been replaced.
                await Dispatcher.Invoke(() => GetAllPriceFromApi(idlist));
                // "Updating...." stays until the next countdown tick overwrites it one second
                // later.
                Dispatcher.Invoke(() => { this.AutoUpdateTimer.Text = "Updating...."; UpdateTrackingItemGrid(); });
            }
        }

        private async void CheckDetailButtonClick(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            Items rowData = (Items)btn.DataContext;
            ProductDetailWindow detailWindow = new ProductDetailWindow();
            detailWindow.ProductName.Text = rowData.Name;
            // An icon URL that is empty or not absolute, as after a failed icon fetch, leaves no
            // image.
            if (Uri.TryCreate(rowData.ImageUrl, UriKind.Absolute, out Uri imageUri))
            {
                detailWindow.ProductImage.Source = new BitmapImage(imageUri);
            }
            detailWindow.Title = rowData.Name;
            detailWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            detailWindow.Owner = this;
            // The listing request finishes before the modal window opens, so both grids are filled
            // when it appears.
            ListingItem o = await GetProductListingInformation(rowData.Id);
            detailWindow.BuyingDataGrid.ItemsSource = o.newBuys;
            detailWindow.SellingDataGrid.ItemsSource = o.newSells;
            detailWindow.ShowDialog();
        }

        private async Task<ListingItem> GetProductListingInformation(int id)
        {
            // A single-id request; the response deserializes straight into one ListingItem.
            var url = "https://api.guildwars2.com/v2/commerce/listings?id=" + id;
            try
            {
                using (var httpClient = new HttpClient())
                {
                    var response = await httpClient.GetAsync(url);
                    if (response.IsSuccessStatusCode)
                    {
                        var json = await response.Content.ReadAsStringAsync();
                        return JsonConvert.DeserializeObject<ListingItem>(json);
                    }
                }
            }
            catch { }
            // A failed request or a non-success response yields an empty ListingItem, so both
            // grids are empty.
            return new ListingItem();
        }
    }
}
