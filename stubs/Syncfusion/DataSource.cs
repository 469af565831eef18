// Stand-in for Syncfusion's DataSource types (package not served here): plain holders of the sort and
// group descriptors that SfListView applies, and the group results it builds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Syncfusion.DataSource
{
    public class DataSource
    {
        public ObservableCollection<SortDescriptor> SortDescriptors { get; } = new ObservableCollection<SortDescriptor>();
        public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new ObservableCollection<GroupDescriptor>();
    }

    public class SortDescriptor
    {
        public string PropertyName { get; set; }
        public IComparer<object> Comparer { get; set; }
    }

    public class GroupDescriptor
    {
        public string PropertyName { get; set; }
        public Func<object, object> KeySelector { get; set; }

        /// <summary>Compares two GroupResult objects.</summary>
        public IComparer<object> Comparer { get; set; }
    }
}

namespace Syncfusion.DataSource.Extensions
{
    public class GroupResult
    {
        public GroupResult(object key, IEnumerable items)
        {
            Key = key;
            Items = items;
        }

        public object Key { get; }
        public IEnumerable Items { get; }
    }
}
