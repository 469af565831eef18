// Stand-in for Syncfusion's SfListView (package not served here): builds one real Forms row per item,
// grouped and sorted through its DataSource, raises ItemTapped on a tap and shows a swipe view on a swipe.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.DataSource.Extensions;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    /// <summary>
    /// Carries only the tapped item, while the Syncfusion event args also give the item's position
    /// and type.
    /// </summary>
    public class ItemTappedEventArgs : EventArgs
    {
        public object ItemData { get; set; }
    }

    public class SfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null, propertyChanged: OnItemsSourceChanged);
        public static readonly BindableProperty ItemTemplateProperty = Create(nameof(ItemTemplate), typeof(DataTemplate), null);
        public static readonly BindableProperty GroupHeaderTemplateProperty = Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), null);
        public static readonly BindableProperty RightSwipeTemplateProperty = Create(nameof(RightSwipeTemplate), typeof(DataTemplate), null);
        public static readonly BindableProperty AllowSwipeProperty = Create(nameof(AllowSwipe), typeof(bool), false);

        private readonly StackLayout rows = new StackLayout { Spacing = 0 };
        private View openSwipe;

        public SfListView()
        {
            Content = rows;
            DataSource.SortDescriptors.CollectionChanged += (s, e) => Rebuild();
            DataSource.GroupDescriptors.CollectionChanged += (s, e) => Rebuild();
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public Syncfusion.DataSource.DataSource DataSource { get; } = new Syncfusion.DataSource.DataSource();

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public DataTemplate GroupHeaderTemplate
        {
            get { return (DataTemplate)GetValue(GroupHeaderTemplateProperty); }
            set { SetValue(GroupHeaderTemplateProperty, value); }
        }

        public DataTemplate RightSwipeTemplate
        {
            get { return (DataTemplate)GetValue(RightSwipeTemplateProperty); }
            set { SetValue(RightSwipeTemplateProperty, value); }
        }

        public bool AllowSwipe
        {
            get { return (bool)GetValue(AllowSwipeProperty); }
            set { SetValue(AllowSwipeProperty, value); }
        }

        /// <summary>Closes the open swipe view, if any.</summary>
        public void ResetSwipe()
        {
            if (openSwipe != null)
                ((Grid)openSwipe.Parent).Children.Remove(openSwipe);
            openSwipe = null;
        }

        private static BindableProperty Create(string name, Type type, object defaultValue)
        {
            return BindableProperty.Create(name, type, typeof(SfListView), defaultValue,
                propertyChanged: (b, o, n) => ((SfListView)b).Rebuild());
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (SfListView)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= list.OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += list.OnCollectionChanged;
            list.Rebuild();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
        }

        /// <summary>
        /// Every change to the items, a template or a descriptor clears all rows and builds one new
        /// view per item, closing any open swipe; the Syncfusion control instead virtualizes and
        /// reuses row views.
        /// </summary>
        private void Rebuild()
        {
            ResetSwipe();
            rows.Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;

            var items = ItemsSource.Cast<object>().ToList();
            var group = DataSource.GroupDescriptors.FirstOrDefault();
            if (group == null)
            {
                foreach (var item in Sort(items))
                    rows.Children.Add(CreateRow(item));
                return;
            }

            // GroupBy keeps the order of first appearance; OrderBy is stable.
            IEnumerable<GroupResult> groups = items.GroupBy(group.KeySelector)
                .Select(g => new GroupResult(g.Key, Sort(g).ToList()))
                .ToList();
            if (group.Comparer != null)
                groups = groups.OrderBy(g => (object)g, group.Comparer);

            foreach (var g in groups)
            {
                if (GroupHeaderTemplate != null)
                    rows.Children.Add(CreateView(GroupHeaderTemplate, g));
                foreach (var item in g.Items)
                    rows.Children.Add(CreateRow(item));
            }
        }

        private IEnumerable<object> Sort(IEnumerable<object> items)
        {
            IOrderedEnumerable<object> sorted = null;
            foreach (var d in DataSource.SortDescriptors)
                sorted = sorted == null ? items.OrderBy(x => x, d.Comparer) : sorted.ThenBy(x => x, d.Comparer);
            return sorted ?? items;
        }

        private View CreateRow(object item)
        {
            var row = new Grid();
            row.Children.Add(CreateView(ItemTemplate, item));

            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => ItemTapped?.Invoke(this, new ItemTappedEventArgs { ItemData = item });
            row.GestureRecognizers.Add(tap);

            if (AllowSwipe && RightSwipeTemplate != null)
            {
                var swipe = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
                // A right swipe lays the template over the row's content in the same cell, where
                // the Syncfusion control slides the row aside to reveal it, and no left swipe
                // exists here.
                swipe.Swiped += (s, e) =>
                {
                    ResetSwipe();
                    // Shown over the row's content, in the same grid cell.
                    openSwipe = CreateView(RightSwipeTemplate, item);
                    row.Children.Add(openSwipe);
                };
                row.GestureRecognizers.Add(swipe);
            }
            return row;
        }

        private static View CreateView(DataTemplate template, object bindingContext)
        {
            var content = template.CreateContent();
            var view = content as View ?? ((ViewCell)content).View;
            view.BindingContext = bindingContext;
            return view;
        }
    }
}
