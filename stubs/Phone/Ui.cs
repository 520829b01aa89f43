// The stand-in phone (the host a phone head would be): what its screen shows and where a finger
// lands. Walks the visible elements of the top page, list rows drawn from their templates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    static class Ui
    {
        /// <summary>
        /// A row of a ListView or CollectionView, its cell made from the template for its item.
        /// </summary>
        sealed class Row
        {
            public Element List;
            public int Group, Index;
            public object Item;
            public View View;

            public bool Tap()
            {
                if (List is ListView listView)
                {
                    if (listView.IsGroupingEnabled)
                        listView.NotifyRowTapped(Group, Index, null);
                    else
                        listView.NotifyRowTapped(Index, null);
                    return true;
                }
                if (List is SelectableItemsView multiple && multiple.SelectionMode == SelectionMode.Multiple)
                {
                    if (!multiple.SelectedItems.Remove(Item))
                        multiple.SelectedItems.Add(Item);
                    return true;
                }
                if (List is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                {
                    selectable.SelectedItem = Item;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The visible elements under root (root first), in drawing order or, for tapping, topmost
        /// first (later children of a Grid lie over earlier ones). List rows are not among them.
        /// </summary>
        public static IEnumerable<Element> Visible(Element root, bool topmostFirst = false)
        {
            if (root == null || (root is VisualElement visual && !visual.IsVisible))
                yield break;
            yield return root;
            if (root is ListView || root is ItemsView)
                yield break;
            IEnumerable<Element> children = ((IElementController)root).LogicalChildren.ToList();
            if (topmostFirst && (root is Grid || root is AbsoluteLayout || root is RelativeLayout))
                children = children.Reverse();
            foreach (var child in children)
                foreach (var element in Visible(child, topmostFirst))
                    yield return element;
        }

        /// <summary>
        /// The screen's lines for the page: one a visible text, field, box or row.
        /// </summary>
        public static IEnumerable<string> Lines(Element root, Func<WebView, string> webText)
        {
            foreach (var element in Visible(root))
            {
                string shown = Shown(element);
                if (element.GetType().Name.EndsWith("Dialog"))
                    yield return "dialog: " + element.GetType().Name;
                switch (element)
                {
                    case CheckBox box:
                        yield return "check [" + (box.IsChecked ? "x" : " ") + "] " + shown;
                        break;
                    case RadioButton radio:
                        yield return "radio (" + (radio.IsChecked ? "o" : " ") + ") " + shown;
                        break;
                    case InputView input:
                        yield return Kind(element) + ": " + (string.IsNullOrEmpty(input.Text) ? "(" + input.Placeholder + ")" : input.Text);
                        break;
                    case ProgressBar progress:
                        yield return "progress: " + progress.Progress;
                        break;
                    case WebView web:
                        yield return "web: " + webText(web);
                        break;
                    case ListView _:
                    case ItemsView _:
                        foreach (var row in Rows(element))
                            yield return "row: " + string.Join(" | ", Visible(row.View).Select(Shown).Where(s => !string.IsNullOrWhiteSpace(s)));
                        break;
                    default:
                        if (!string.IsNullOrWhiteSpace(shown))
                            yield return Kind(element) + ": " + shown;
                        break;
                }
            }
        }

        /// <summary>
        /// The Forms kind of the element (a CachedImage is an image), in lower case.
        /// </summary>
        static string Kind(Element element)
        {
            var type = element.GetType();
            while (type.Namespace != "Xamarin.Forms")
                type = type.BaseType;
            return type.Name.ToLowerInvariant();
        }

        /// <summary>
        /// The text an element shows: a label's or button's text, an image's file name, a field's
        /// text, a box's label.
        /// </summary>
        static string Shown(Element element)
        {
            switch (element)
            {
                case Label label:
                    return label.FormattedText?.ToString() ?? label.Text;
                case Button button:
                    return string.IsNullOrEmpty(button.Text) ? FileName(button.ImageSource) : button.Text;
                case ImageButton imageButton:
                    return FileName(imageButton.Source);
                case Image image:
                    return FileName(image.Source);
                case InputView input:
                    return input.Text;
                case RadioButton radio when radio.Content is string text:
                    return text;
                case RadioButton _:
                case CheckBox _:
                    return (element.Parent as Layout<View>)?.Children.OfType<Label>().FirstOrDefault()?.Text;
                default:
                    return null;
            }
        }

        static string FileName(ImageSource source)
        {
            if (source is FileImageSource file)
                return file.File;
            if (source is UriImageSource uri && uri.Uri != null)
                return Path.GetFileName(uri.Uri.AbsolutePath);
            return null;
        }

        static bool Shows(Element element, string text, bool exact)
        {
            string shown = Shown(element)?.Trim();
            if (string.IsNullOrEmpty(shown))
                return false;
            if (!exact)
                return shown.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            return string.Equals(shown, text, StringComparison.OrdinalIgnoreCase)
                || ((element is Image || element is ImageButton) && string.Equals(Path.GetFileNameWithoutExtension(shown), text, StringComparison.OrdinalIgnoreCase));
        }

        static IEnumerable<Row> Rows(Element list)
        {
            if (list is ListView listView && listView.IsGroupingEnabled)
            {
                int group = 0;
                foreach (var items in listView.ItemsSource ?? new object[0])
                {
                    int index = 0;
                    foreach (var item in items as IEnumerable ?? new object[0])
                        yield return new Row { List = list, Group = group, Index = index++, Item = item, View = RowView(list, listView.ItemTemplate, item) };
                    group++;
                }
                yield break;
            }
            var source = (list as ListView)?.ItemsSource ?? (list as ItemsView)?.ItemsSource;
            var template = (list as ListView)?.ItemTemplate ?? (list as ItemsView)?.ItemTemplate;
            int i = 0;
            foreach (var item in source ?? new object[0])
                yield return new Row { List = list, Index = i++, Item = item, View = RowView(list, template, item) };
        }

        /// <summary>
        /// Makes a row's cell from the list's template with the item as its binding context.
        /// </summary>
        static View RowView(Element list, DataTemplate template, object item)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, list);
            object content = template?.CreateContent();
            if (content is Cell cell)
            {
                cell.BindingContext = item;
                cell.Parent = list;
                if (cell is ViewCell viewCell)
                    return viewCell.View;
                if (cell is TextCell textCell)
                    return new StackLayout { Children = { new Label { Text = textCell.Text }, new Label { Text = textCell.Detail } } };
            }
            var view = content as View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            view.Parent = list;
            return view;
        }

        /// <summary>
        /// Taps the topmost visible thing showing text (an exact match before a partial one).
        /// </summary>
        public static bool Tap(Element root, string text)
        {
            bool seen = false;
            foreach (bool exact in new[] { true, false })
            {
                foreach (var (element, row) in Targets(root))
                {
                    if (!Shows(element, text, exact))
                        continue;
                    seen = true;
                    if (Activate(element, row))
                        return true;
                }
            }
            if (seen)
                Console.WriteLine("tap: " + text + " is shown but takes no tap");
            return seen;
        }

        static IEnumerable<(Element, Row)> Targets(Element root)
        {
            foreach (var element in Visible(root, true))
            {
                yield return (element, null);
                if (element is ListView || element is ItemsView)
                    foreach (var row in Rows(element))
                        foreach (var inner in Visible(row.View, true))
                            yield return (inner, row);
            }
        }

        /// <summary>
        /// What a finger on the element does: a button clicks, a box toggles; a label or image
        /// passes the tap to the box beside it, the tap gesture above it, its row, or the button
        /// under it in the same Grid cell.
        /// </summary>
        static bool Activate(Element element, Row row)
        {
            if (element is VisualElement visual && !visual.IsEnabled)
            {
                Console.WriteLine("tap: " + Shown(element) + " is disabled");
                return true;
            }
            switch (element)
            {
                case Button button:
                    button.SendClicked();
                    return true;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    return true;
                case CheckBox check:
                    check.IsChecked = !check.IsChecked;
                    return true;
                case RadioButton radio:
                    radio.IsChecked = true;
                    return true;
            }
            var siblings = (element.Parent as Layout<View>)?.Children.Where(c => c.IsVisible).ToList() ?? new List<View>();
            var box = siblings.FirstOrDefault(c => c is CheckBox || c is RadioButton);
            if (element is Label && box != null)
                return Activate(box, row);
            for (var e = element; e != null && !(e is Page) && e != row?.List; e = e.Parent)
            {
                var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    tap.SendTapped((View)e);
                    return true;
                }
            }
            if (row != null)
                return row.Tap();
            if (!(element.Parent is Grid))
                return false;
            var under = siblings.FirstOrDefault(c => (c is Button || c is ImageButton)
                && Grid.GetRow(c) == Grid.GetRow(element) && Grid.GetColumn(c) == Grid.GetColumn(element));
            return under != null && Activate(under, null);
        }

        /// <summary>
        /// Whether the element has the x:Name, in the name scope of the XAML it comes from.
        /// </summary>
        static bool IsNamed(Element element, string name)
        {
            for (Element e = element; e != null; e = e.Parent)
            {
                var scope = NameScope.GetNameScope(e);
                if (scope != null)
                    return scope.FindByName(name) == element;
            }
            return false;
        }

        /// <summary>
        /// Types into the topmost Entry, Editor or SearchBar named, placeholdered or showing the
        /// field; the field is the shortest start of the line that names one, the rest is the text.
        /// </summary>
        public static bool Type(Element root, string line)
        {
            var fields = Visible(root, true).OfType<InputView>().ToList();
            for (int end = line.IndexOf(' '); ; end = line.IndexOf(' ', end + 1))
            {
                string field = end < 0 ? line : line.Substring(0, end);
                string text = end < 0 ? "" : line.Substring(end + 1);
                var input = fields.FirstOrDefault(f => IsNamed(f, field)
                    || string.Equals(f.Placeholder, field, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(f.Text, field, StringComparison.OrdinalIgnoreCase));
                if (input != null)
                {
                    input.Text = text;
                    return true;
                }
                if (end < 0)
                    return false;
            }
        }
    }
}
