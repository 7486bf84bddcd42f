/*
 * Drives a search box control. When idle it shows a gray italic prompt. When activated it clears
 * the prompt or fills the box from the clipboard. Each typed character requests suggestions, and
 * the box text goes to SearchAssistant on Enter or on a popup click. Handlers for the control's
 * inner text box and popup are attached from LayoutUpdated once those parts exist. CurrentQuery
 * records the text as typed, so a popup click can tell whether a suggestion changed the box.
 */
using System.Windows.Controls.Primitives;
using GarlaVio.DesktopSearch.CustomContols;

namespace GarlaVio.DesktopSearch.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.ComponentModel;
    using System.Timers;

    public class SearchBoxViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The prompt is also written into the box itself, so GetQuerySuggestions and IsQueryValid
        /// treat this exact text as no query.
        /// </summary>
        private const string Message = "Search the web, or press Win + S";

        #region CTor

        /// <summary>
        /// Initializes a new instance of the SearchBoxViewModel class.
        /// </summary>
        public SearchBoxViewModel(SearchField searchField)
        {
            // The field's TextBox and Popup can be null until layout has run, so handlers are
            // attached later in searchField_LayoutUpdated.
            SearchField = searchField;
                //got to wait for the search field to load
                SearchField.LayoutUpdated += searchField_LayoutUpdated;
            SelectedItem = string.Empty;
            Foreground = Brushes.Gray;
            QueryFont = FontStyles.Italic;
            PreviousClipboardEntry = string.Empty;
            PreviousQuery = string.Empty;
            // Captured on the constructing thread; PopulateSearchBox queues work on it.
            currentDispatcher = Dispatcher.CurrentDispatcher;
            TextBoxPresent = false;
            PopupPresent = false;
            // Forcing shows the prompt whatever text the field held.
            ResetSearchField(true);
        }
        #endregion

        #region Internal
        /// <summary>
        /// Without force, the prompt is shown only when the field is empty, but the gray italic
        /// style is always applied, even to text the user typed.
        /// </summary>
        public void ResetSearchField(bool force = false)
        {
            if (force)
            {
                SearchField.Text = Message;
                CurrentQuery = Message;
            }
            else if (string.IsNullOrEmpty(SearchField.Text))
            {
                SearchField.Text = Message;
                CurrentQuery = Message;
            }
            Foreground = Brushes.Gray;
            QueryFont = FontStyles.Italic;
        }
        /// <summary>
        /// Runs on every layout pass until both parts are found, then unsubscribes itself.
        /// </summary>
        private void searchField_LayoutUpdated(object sender, EventArgs args)
        {
            if (SearchField.TextBox != null)
            {
                TextBoxPresent = true;
                SearchField.TextBox.PreviewTextInput += searchField_OnTextInput;
            }
            if (SearchField.Popup != null)
            {
                PopupPresent = true;
                SearchField.Popup.PreviewMouseLeftButtonUp += popup_OnClick;
            }
            if (TextBoxPresent && PopupPresent)
            {
                SearchField.LayoutUpdated -= searchField_LayoutUpdated;
            }

        }

        /// <summary>
        /// PreviewTextInput runs before the character is added, so the typed character is put in
        /// at the caret, over any selected text: typing "t" after "wea" requests suggestions for
        /// "weat".
        /// </summary>
        private void searchField_OnTextInput(object sender, TextCompositionEventArgs args)
        {
            var textBox = SearchField.TextBox;
            CurrentQuery = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, args.Text);
            GetQuerySuggestions(CurrentQuery);

        }
        /// <summary>
        /// A click that put a suggestion into the box makes it differ from the typed text and runs
        /// the query. For example, typed "weat" and clicked "weather" runs "weather". A click that
        /// leaves the text unchanged does nothing.
        /// </summary>
        void popup_OnClick(object sender, MouseEventArgs args)
        {
            if (!CurrentQuery.Equals(SearchField.Text))
            {
                RunQuery();
            }
        }

        #endregion

        #region ContentPropertyChanged

        /// <summary>
        /// Starting with an empty delegate means the event has a handler even with no subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #endregion

        #region Public Properties

        public FontStyle QueryFont
        {
            set
            {
                _queryFont = value;
                NotifyPropertyChanged("QueryFont");
            }
            get
            {
                return _queryFont;
            }
        }

        public Brush Foreground
        {
            set
            {
                _foreground = value;
                NotifyPropertyChanged("Foreground");
            }
            get
            {
                return _foreground;
            }
        }

        /// <summary>
        /// Unlike the other public properties, setting this raises no change notification.
        /// </summary>
        public string SelectedItem
        {
            set
            {
                _selectedItem = value;
                
            }
            get
            {
                return _selectedItem;
            }
        }

        /// <summary>
        /// The setter replaces the whole list and notifies, so bindings see each new set of
        /// suggestions.
        /// </summary>
        public List<string> QuerySuggestions
        {
            set
            {
                _querySuggestions = value;
                NotifyPropertyChanged("QuerySuggestions");
            }
            get
            {
                return _querySuggestions;
            }
        }

        #endregion

        #region Private Properties

        private SearchField SearchField
        {
            set;
            get;
        }

        private string CurrentQuery
        {
            set;
            get;
        }

        private string PreviousQuery
        {
            set;
            get;
        }

        private string PreviousClipboardEntry
        {
            set;
            get;
        }

        private bool PopupPresent
        {
            set;
            get;
        }

        private bool TextBoxPresent
        {
            set;
            get;
        }

        #endregion

        #region Private Fields

        private FontStyle _queryFont;
        private Brush _foreground;
        private string _selectedItem;
        readonly Dispatcher currentDispatcher;
        private List<string> _querySuggestions = new List<string>();
        private bool lastEnteredFromShortCuts;

        #endregion

        #region Query

        /// <summary>
        /// Reads live keyboard state rather than the key argument, returning true only while a
        /// Windows key and S are both held.
        /// </summary>
        public bool OnKeyDown(Key key)
        {
            var isQueryStart = false;
            if (Keyboard.IsKeyDown(Key.LWin) || Keyboard.IsKeyDown(Key.RWin))
            {
                if (Keyboard.IsKeyDown(Key.S))
                {
                    isQueryStart = true;
                }
            }
            return isQueryStart;
        }

        /// <summary>
        /// Escape empties both the box and CurrentQuery; Return sends the box text through
        /// RunQuery.
        /// </summary>
        public void OnKeyUp(Key key)
        {
            if (lastEnteredFromShortCuts)
            {
                lastEnteredFromShortCuts = false;
            }
            if (key == Key.LWin || key == Key.RWin)
            {
                lastEnteredFromShortCuts = false;
            }
            if (key == Key.Escape)
            {
                SearchField.Text = string.Empty;
                CurrentQuery = string.Empty;
            }
            else if (key == Key.Return)
            {
                RunQuery();
            }
        }

     
        /// <summary>
        /// Switches to normal black text for editing. An empty box is filled from the clipboard. A
        /// box showing the prompt is cleared, and any other text is left as it is.
        /// </summary>
        public void PopulateSearchBox()
        {
            QueryFont = FontStyles.Normal;
            Foreground = Brushes.Black;
            var text = "";
            if (string.IsNullOrEmpty(SearchField.Text))
            {
                if (Clipboard.ContainsText())
                {
                    text = GetQueryFromClipboard();
                }
                SearchField.Text = text;
                CurrentQuery = text;
                // Queued rather than run at once, so the drop-down is closed after the current
                // handler finishes.
                currentDispatcher.BeginInvoke((Action)(() =>
                {
                    SearchField.IsDropDownOpen = false;
                }), DispatcherPriority.Normal);
            }
            else
            {
                if (SearchField.Text.Equals(Message))
                {
                    SearchField.Text = string.Empty;
                    CurrentQuery = string.Empty;
                }
            }
            
        }

        /// <summary>
        /// Lowercases the clipboard text and cuts it to 30 characters before comparing. Copying
        /// "Hello World" and activating twice gives "hello world" the first time and "" the second,
        /// so the same content fills the box only once.
        /// </summary>
        private string GetQueryFromClipboard()
        {
            var text = Clipboard.GetText().ToLowerInvariant();
            if (text.Length > 30)
            {
                text = text.Substring(0, 30);
            }
            if (text.Equals(PreviousClipboardEntry))
            {
                return "";
            }
            PreviousClipboardEntry = text;
            return text;
        }
        /// <summary>
        /// Empty text and the prompt request nothing. Otherwise the style switches to normal and
        /// the suggestion list is replaced.
        /// </summary>
        private void GetQuerySuggestions(string query)
        {
            if (!string.IsNullOrEmpty(query) && !query.Equals(Message))
            {
                QueryFont = FontStyles.Normal;
                Foreground = Brushes.Black;
                QuerySuggestions = SearchAssistant.Instance.GetQueryRecommendations(query);
                
            }
            
        }
        /// <summary>
        /// Sends SearchField.Text, not CurrentQuery, so a selected suggestion is what runs. The box
        /// is then emptied and the text kept as PreviousQuery.
        /// </summary>
        public void RunQuery( )
        {
            if (IsQueryValid(SearchField.Text))
            {
                PreviousQuery = SearchField.Text;
                SearchAssistant.Instance.RunQuery(SearchField.Text);
                SearchField.Text = string.Empty;
            }
        }
        private bool IsQueryValid(string query)
        {
            return !string.IsNullOrEmpty(query) && !query.Equals(Message);
        }
        #endregion

        #region Notify

        /// <summary>
        /// An empty property name tells WPF bindings that every property may have changed.
        /// </summary>
        private void NotifyPropertyChanged()
        {
            NotifyPropertyChanged(string.Empty);
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
