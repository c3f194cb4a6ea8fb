/*
 * These tests pin down BulkObservableCollection.LoadItems. Replace drops old items and Append
 * keeps them, and each load raises a single Reset along with one PropertyChanged each for "Count"
 * and "Item[]". A token that is already cancelled stops the loading, and null items throw
 * ArgumentNullException naming "items".
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using Xunit;

public class BulkObservableCollectionTests
{
    [Fact]
    public void ReplaceClearsLoadsAndRaisesOneReset()
    {
        // Starting with 9 makes the test prove that Replace removes existing items rather than
        // appending.
        var collection = new BulkObservableCollection<int>(new List<int> { 9 });
        var properties = new List<string>();
        var changes = new List<NotifyCollectionChangedAction>();
        ((System.ComponentModel.INotifyPropertyChanged)collection).PropertyChanged += (s, e) => properties.Add(e.PropertyName);
        collection.CollectionChanged += (s, e) => changes.Add(e.Action);

        collection.LoadItems(new[] { 1, 2 }, LoadMode.Replace, CancellationToken.None);

        Assert.Equal(new[] { 1, 2 }, collection);
        // Exactly two property notifications in this order, though two items were added, so none
        // are raised per item.
        Assert.Equal(new[] { "Count", "Item[]" }, properties);
        // Assert.Single fails on zero or several changes, so one Reset must replace any per-item
        // Add events.
        Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(changes));
    }

    [Fact]
    public void AppendRaisesOneResetThatBoundViewsAccept()
    {
        var collection = new BulkObservableCollection<int>(new[] { 1 });
        var changes = new List<NotifyCollectionChangedAction>();
        collection.CollectionChanged += (s, e) => changes.Add(e.Action);

        collection.LoadItems(new[] { 2, 3 }, LoadMode.Append, CancellationToken.None);

        Assert.Equal(new[] { 1, 2, 3 }, collection);
        // WPF collection views reject Add events that carry several items, so a single Reset is
        // what a bound view can take.
        Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(changes));
    }

    [Fact]
    public void CancelledTokenStopsTheLoading()
    {
        var collection = new BulkObservableCollection<int>(new[] { 1 });
        var reported = new List<object>();
        // Records every reported new item; a Reset carries none, so only Add-style events could
        // fill this list.
        collection.CollectionChanged += (s, e) => reported.AddRange(e.NewItems?.Cast<object>() ?? new object[0]);

        collection.LoadItems(new[] { 2 }, LoadMode.Append, new CancellationToken(true));
        Assert.Equal(new[] { 1 }, collection);
        Assert.Empty(reported);
        // Even with the token already cancelled, Replace leaves the collection empty instead of
        // keeping the old 1.
        collection.LoadItems(new[] { 2 }, LoadMode.Replace, new CancellationToken(true));
        Assert.Empty(collection);
    }

    [Fact]
    public void NullItemsThrowsForItems()
    {
        var collection = new BulkObservableCollection<int>();

        // A null source must fail at once with the parameter named "items", not later with a
        // NullReferenceException.
        var error = Assert.Throws<ArgumentNullException>(() => collection.LoadItems(null, LoadMode.Replace, CancellationToken.None));
        Assert.Equal("items", error.ParamName);
    }
}
