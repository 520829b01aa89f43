/*
 * Draws a three-tab bar (files, groups, messages) and keeps exactly one tab highlighted. Every
 * path goes through SelectTab, which picks a tab by index 0, 1 or 2. The matching handler calls
 * Select on that tab and Unselect on the other two, stores the index and raises SelectionChanged.
 * Changing any of the three colour properties reapplies the current tab, so new colours show at
 * once.
 */
using FFImageLoading.Transformations;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabsMenu : Frame
    {
        /// <summary>
        /// Each colour property's change callback calls SelectCurrent, so a colour change also
        /// raises SelectionChanged again with the same index.
        /// </summary>
        public static readonly BindableProperty SelectedColorProperty =
         BindableProperty.Create("SelectedColor", typeof(Color), typeof(TabsMenu), Color.White, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => (bindable as TabsMenu).SelectCurrent());
        public Color SelectedColor { get => (Color)GetValue(SelectedColorProperty); set => SetValue(SelectedColorProperty, value); }
        public static readonly BindableProperty BarColorProperty =
         BindableProperty.Create("BarColor", typeof(Color), typeof(TabsMenu), Color.Black, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => (bindable as TabsMenu).SelectCurrent());
        public Color BarColor { get => (Color)GetValue(BarColorProperty); set => SetValue(BarColorProperty, value); }
        public static readonly BindableProperty InactiveColorProperty =
         BindableProperty.Create("InactiveColor", typeof(Color), typeof(TabsMenu), Color.FromHex("#757575"), BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => (bindable as TabsMenu).SelectCurrent());
        public Color InactiveColor { get => (Color)GetValue(InactiveColorProperty); set => SetValue(InactiveColorProperty, value); }
        public static readonly BindableProperty SelectionChangedProperty =
         BindableProperty.Create("SelectionChanged", typeof(EventHandler<TabsMenuEventArgs>), typeof(TabsMenu), null, BindingMode.TwoWay)
            ;
        public event EventHandler<TabsMenuEventArgs> SelectionChanged;

        public Action FilesSelected;
        public Action GroupsSelected;
        public Action MessagesSelected;

        public int _currentIndex=0;
        /// <summary>
        /// The setter always re-runs SelectTab, even for the same value. An out-of-range value such
        /// as 5 falls back to the files tab, so reading CurrentIndex afterwards returns 0.
        /// </summary>
        public int CurrentIndex { get => _currentIndex; set { _currentIndex = value; SelectTab(_currentIndex); } }
        public TabsMenu()
        {
            InitializeComponent();
            // The initial selection runs before any handler can subscribe, so the SelectionChanged
            // raised here reaches no one.
            SelectTab(CurrentIndex);
        }

        public void SelectCurrent()
        {
            SelectTab(CurrentIndex);
        }

        public void SelectTab(int index)
        {
            _currentIndex = index;

            // Any index other than 1 or 2, including negative numbers, selects the files tab.
            switch(_currentIndex)
            {
                case 0: SelectFiles(null, null); break;
                case 1: SelectGroups(null, null); break;
                case 2: SelectMessages(null, null); break;
                default: SelectFiles(null, null); break;
            }
        }

        /// <summary>
        /// Relies on a fixed button layout. Children[0] is a StackLayout holding a CachedImage at
        /// [0] and a Label at [1], and Children[1] is a BoxView bar. A different layout makes a
        /// cast return null and throws here.
        /// </summary>
        void Select(StackLayout button)
        {
            button.BackgroundColor = SelectedColor;
            ((button.Children[0] as StackLayout).Children[1] as Label).IsVisible = true;
            (button.Children[1] as BoxView).BackgroundColor = BarColor;
            ((button.Children[0] as StackLayout).Children[0] as FFImageLoading.Forms.CachedImage).Transformations = new System.Collections.Generic.List<FFImageLoading.Work.ITransformation>()
                {
                    new FFImageLoading.Transformations.TintTransformation
                        {
                            // A solid-colour tint repaints the whole icon in BarColor, so it
                            // matches the underline bar.
                            HexColor = BarColor.ToHex(),
                            EnableSolidColor = true
                        }
                };
        }

        void Unselect(StackLayout button)
        {
            // Hides the label, clears the background and bar, and tints the icon with
            // InactiveColor, so only the icon remains visible.
            button.BackgroundColor = Color.Transparent;
            ((button.Children[0] as StackLayout).Children[1] as Label).IsVisible = false;
            (button.Children[1] as BoxView).BackgroundColor = Color.Transparent;
            ((button.Children[0] as StackLayout).Children[0] as FFImageLoading.Forms.CachedImage).Transformations = new System.Collections.Generic.List<FFImageLoading.Work.ITransformation>()
                {
                    new FFImageLoading.Transformations.TintTransformation
                        {
                            HexColor = InactiveColor.ToHex(),
                            EnableSolidColor = true
                        }
                };
        }

        /// <summary>
        /// Has the event-handler signature so it can serve as a tap handler. Here it is called with
        /// nulls.
        /// </summary>
        void SelectFiles(object sender, EventArgs e)
        {
            Select(filesButton);
            Unselect(groupsButton);
            Unselect(messagesButton);
            // The index is set again after the visuals change, so a direct call to this handler
            // also keeps CurrentIndex in step.
            _currentIndex = 0;
            var args = new TabsMenuEventArgs();
            args.CurrentIndex = CurrentIndex;
            // Fires on every selection, including reselecting the tab that is already active.
            SelectionChanged?.Invoke(this, args);
        }

        void SelectGroups(object sender, EventArgs e)
        {
            Unselect(filesButton);
            Select(groupsButton);
            Unselect(messagesButton);
            _currentIndex = 1;
            var args = new TabsMenuEventArgs();
            args.CurrentIndex = CurrentIndex;
            SelectionChanged?.Invoke(this, args);
        }

        void SelectMessages(object sender, EventArgs e)
        {
            Unselect(filesButton);
            Unselect(groupsButton);
            Select(messagesButton);
            _currentIndex = 2;
            var args = new TabsMenuEventArgs();
            args.CurrentIndex = CurrentIndex;
            SelectionChanged?.Invoke(this, args);
        }
    }
}
