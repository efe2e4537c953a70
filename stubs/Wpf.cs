// Stand-in for the WPF types that the control names (PresentationCore, PresentationFramework). Mono has
// no WPF. An item added to a TreeView's or TreeViewItem's Items gets that owner as its parent, which
// VisualTreeHelper.GetParent returns, as the visual tree does for a tree item.
using System.Collections.ObjectModel;

namespace System.Windows
{
    public class UIElement
    {
        internal UIElement Parent;
    }

    public class RoutedPropertyChangedEventArgs<T> : EventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            NewValue = newValue;
        }

        public T NewValue { get; }
    }

    public static class MessageBox
    {
        public static void Show(string messageBoxText)
        {
            Console.Error.WriteLine(messageBoxText);
        }
    }
}

namespace System.Windows.Media
{
    public static class VisualTreeHelper
    {
        public static UIElement GetParent(UIElement reference)
        {
            return reference.Parent;
        }
    }
}

namespace System.Windows.Controls
{
    public class ItemCollection : Collection<object>
    {
        private readonly UIElement owner;

        internal ItemCollection(UIElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, object item)
        {
            base.InsertItem(index, item);
            if (item is UIElement element)
            {
                element.Parent = owner;
            }
        }

        protected override void ClearItems()
        {
            foreach (object item in this)
            {
                if (item is UIElement element)
                {
                    element.Parent = null;
                }
            }
            base.ClearItems();
        }
    }

    public class ItemsControl : UIElement
    {
        public ItemsControl()
        {
            Items = new ItemCollection(this);
        }

        public ItemCollection Items { get; }
    }

    public class TreeView : ItemsControl
    {
    }

    public class TreeViewItem : ItemsControl
    {
        public object Header { get; set; }
        public bool IsExpanded { get; set; }
    }
}
