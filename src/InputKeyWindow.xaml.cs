/*
 * Collects an API key and stores it in key.txt in the current working directory. The constructor
 * pre-fills the text box from that file when it exists. Submitting trims the text, overwrites the
 * file and hides the window rather than closing it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace gw2API
{
    public partial class InputKeyWindow: Window
    {
        /// <summary>
        /// Holds only what the file held at construction; submitting does not update it.
        /// </summary>
        public string UserInput { get; set; }


        public InputKeyWindow()
        {
            InitializeComponent();
            CheckIfKeyFileExist();
        }

        private void CheckIfKeyFileExist()
        {
            if (File.Exists(@".\key.txt"))
            {
                using (StreamReader sr = new StreamReader(@".\key.txt"))
                {
                    UserInput = sr.ReadToEnd();
                    ApiKeyTextBox.Text = UserInput;
                }
            }
        }

        private void SubmitKeyButtonClick(object sender, RoutedEventArgs e)
        {
            string input = ApiKeyTextBox.Text.Trim();
            if (input != null)
            {
                using (StreamWriter sw = new StreamWriter(@".\key.txt"))
                {
                    sw.Write(input);
                    this.Hide();
                }
            }
        }
    }
}
